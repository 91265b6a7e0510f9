/*
 * Solves a sliding-block puzzle by breadth-first search over 25-character strings that hold a 5x5
 * board row by row. Each piece is marked by the character repeated in its cells, and a space is an
 * empty cell. Scan expands one level of boards at a time, asking Move to slide every piece. Move
 * appends each board not already seen by IsDuplicate to nextList, tagged with the shared index
 * field as its parent. Once a board has the '2' piece on cells 21 and 22, Print follows parents
 * back through allNodes and prints the path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

class Program
{
    static void Main(string[] args)
    {
        Huarongdao huarongdao = new Huarongdao();
        huarongdao.Scan();
        Console.Read();
    }
}

class Huarongdao
{
    /// <summary>
    /// Holds boards after IsDuplicate has normalised them, not the raw boards.
    /// </summary>
    HashSet<string> history = new HashSet<string>();//存储已经检查过的情况

    /// <summary>
    /// Entry k is the list of boards reached in k moves; a Node's parent indexes into entry k-1.
    /// </summary>
    List<List<Node>> allNodes = new List<List<Node>>();//保存每一次的盘面变化

    /// <summary>
    /// Scan replaces this for each level, and Move appends to it.
    /// </summary>
    List<Node> nextList;//下一台的盘面情况
    int index;//当前节点的位置

    public Huarongdao()
    {
    }

    /// <summary>
    /// Values are offsets added to a cell index on the row-major board, so Up and Down jump a whole
    /// row of five.
    /// </summary>
    enum Direct
    {
        Left = -1,
        Right = 1,
        Up = -5,
        Down = 5
    }



    /// <summary>
    /// 移动(第一次的时候尝试该方向的左右上下移动，后面的递归都仅尝试该方向，否则会每一层都有8层递归，16的16次方都会爆炸)
    /// </summary>
    /// <param name="dir">移动方向</param>
    void Move(Direct dir, string map, char ch, bool first = true)
    {
        // All cells of the piece are blanked first so it may slide into cells it already covers;
        // e.g. '2' at 1,2,6,7 moving Down needs only 11 and 12 free.
        StringBuilder sb = new StringBuilder(map);
        sb.Replace(ch, ' ');
        for (int i = 0; i < 25; ++i)
        {
            if (map[i] != ch)
                continue;
            int t = i + (int)dir;
            int x = i % 5;
            if ((dir == Direct.Left && x == 0) || (dir == Direct.Right && x == 4) || t < 0 || t >= 25)
                return;//超出边界 ，直接丢弃该状态
            if (sb[t] != ' ')
                return;//该位置已经有棋子了 ，直接丢弃该状态 
            sb[t] = ch;
        }

        string newMap = sb.ToString();
        if (IsDuplicate(newMap))//是否重复
            return;

        nextList.Add(new Node(newMap, index));//添加下一次的状态到下一展
        // The second step may go any way but straight back, so a one- or two-cell slide of one
        // piece counts as a single move at the same level.
        if (first)
        {
            if (dir != Direct.Right)
                Move(Direct.Left, newMap, ch, false);//向左移动
            if (dir != Direct.Left)
                Move(Direct.Right, newMap, ch, false);//向右移动
            if (dir != Direct.Down)
                Move(Direct.Up, newMap, ch, false);//向上移动
            if (dir != Direct.Up)
                Move(Direct.Down, newMap, ch, false);//向下移动
        }


    }


    /// <summary>
    /// 检查该盘是否已经检测过，以及将该盘左右翻转后检查是否已经检测过
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    bool IsDuplicate(string map)
    {
        //所有的同类型的兵视为一样，方便减少检查的数量
        StringBuilder sb = new StringBuilder(map);
        // Folds '3', '4' and '6' into '1' and '7' through '>' into '0', so boards that differ only
        // by which of those pieces sits where count as one.
        sb.Replace('3', '1')
            .Replace('4', '1')
            .Replace('6', '1')
            .Replace('7', '0')
            .Replace('8', '0')
            .Replace('9', '0')
            .Replace(':', '0')
            .Replace(';', '0')
            .Replace('<', '0')
            .Replace('=', '0')
            .Replace('>', '0');
        if (!history.Add(sb.ToString()))//如果盘面已经有过了，则说明该情况已经递归到过了，因为是一步一步递增的，所以不用担心是否该转步数下的其他情况
            return true;

        //生成反转的盘
        StringBuilder sb2 = new StringBuilder(sb.ToString());
        // Maps column x to 4-x in the same row; the mirror is checked but not stored.
        for (int i = 0; i < 25; i++)
        {
            int x = 4 - i % 5;
            int y = i / 5;
            sb2[y * 5 + x] = sb[i];
        }
        if (history.Contains(sb2.ToString()))
            return true;
        else
            return false;
    }

    void Print(int index)
    {
        List<string> maps = new List<string>();
        int t = index;
        // Walks from the last level to the first, using each parent to find the ancestor's
        // position in the level below.
        for (int i = allNodes.Count - 1; i >= 0; --i)
        {
            string map = allNodes[i][t].map;
            t = allNodes[i][t].parent;
            maps.Add(map);
        }

        int step = 0;
        for (int i = maps.Count - 1; i >= 0; --i)
        {
            Console.WriteLine("--------------------------" + step);
            Debug.Log("--------------------------" + step++);
            for (int k = 0; k < 5; k++)
            {
                Console.WriteLine(maps[i].Substring(k * 5, 5));
                Debug.Log(maps[i].Substring(k * 5, 5));
            }
        }
    }

    public void Scan()
    {
        string map = "1223:1223;4556<4786=9  0>";
        List<Node> newNodeList = new List<Node>();
        newNodeList.Add(new Node(map, 0));
        DateTime begin = DateTime.Now;
        while (newNodeList.Count > 0)
        {
            // The level is stored before it is expanded so Print can reach it if a goal is found
            // on it.
            allNodes.Add(newNodeList);
            nextList = new List<Node>();
            index = 0;
            while (index < newNodeList.Count)
            {
                string cur = newNodeList[index].map;
                // The goal is checked when a board is taken, not when it is made, so the search
                // stops at the first level that holds a goal board.
                if (cur[21] == '2' && cur[22] == '2')
                {
                    Console.WriteLine("time:" + (DateTime.Now - begin));
                    Debug.Log("time:" + (DateTime.Now - begin));
                    Print(index);
                    return;
                }
                // '0' to '>' are the fifteen consecutive piece characters of the start board.
                for (char v = '0'; v <= '>'; ++v)
                {
                    Move(Direct.Left, cur, v);
                    Move(Direct.Right, cur, v);
                    Move(Direct.Up, cur, v);
                    Move(Direct.Down, cur, v);
                }
                index++;
            }

            newNodeList = nextList;
        }
        // Reached only after a level adds no new boards.
        Console.WriteLine("无解");
    }
}

class Node
{
    public string map;
    /// <summary>
    /// Index into the previous level's list of the board this one came from; the start board uses
    /// 0.
    /// </summary>
    public int parent;
    public Node(string map, int parent)
    {
        this.map = map;
        this.parent = parent;
    }
}
