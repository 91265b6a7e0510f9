/*
 * Moves one puzzle block across a shared occupancy grid and ends the level when the block reaches
 * its goal. The block covers a width by height rectangle of cells in Manager.Ins.Map, starting at
 * (start_x, start_y). MoveStage picks one direction from a drag vector and checks the row or
 * column of cells the block would enter. It then tweens the block one cell and, only when the
 * tween completes, updates Map, the origin cell, the step counter and the hint progress. Last it
 * calls JudgePassGame, which grants gold, saves stars, unlocks the next level in PlayerPrefs JSON,
 * and schedules the sink animation and the next-level dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;

public class Stage : MonoBehaviour
{


    /// <summary>
    /// start_x/start_y are the block's lowest-index cell, and width/height are how many cells it
    /// spans along x and y; every free-cell check and Map update walks these ranges.
    /// </summary>
    public int start_x = 0, start_y = 0, width = 0, height = 0;//当前坐标(x,y)现在索引值(__row, __colum)
    public string stageName;

    public StageModel stagemodel;
    protected Sequence sequence;

    protected float moveSpeed = 0.15f;
    /// <summary>
    /// Set when a move tween starts and cleared in its OnComplete, so a second MoveStage during the
    /// tween returns at once and Map is updated once per move.
    /// </summary>
    protected bool isMoving = false;

    public bool isActor;

    public int Id;

    protected char charvalue;
    /// <summary>
    /// The setter also writes the character into the number TextMesh, so number must be assigned
    /// before the value is set.
    /// </summary>
    public char charValue
    {
        get
        {
            return charvalue;
        }
        set
        {
            charvalue = value;
            number.text = value.ToString();
        }
    }

    public TextMesh number;

    public Transform ActorPic;

    public PassLevelEffect passLevelEffect;

    public void InitPos(int x, int y)
    {
        start_x = x;
        start_y = y;
    }

    /// <summary>
    /// Only the direction of subValue matters; the block always moves exactly one cell. With
    /// useProp true the move is animated and counted as usual but is not passed to AddPlayerOp.
    /// </summary>
    public void MoveStage(Vector3 subValue, bool useProp = false)
    {
        if (isMoving)
        {
            return;
        }

        sequence = DOTween.Sequence();
        // The larger axis wins, and a tie goes to x: subValue (3, -3) moves right.
        if (Mathf.Abs(subValue.x) >= Mathf.Abs(subValue.y))  //x方向移动
        {
            if (subValue.x >= 0)  //right
            {
                //判定下一个位置是否可以重新设置位置
                for (int i = 0; i < height; i++)
                {
                    // The cells entered on a right move form column start_x + width; for start_x 2
                    // and width 2 that is column 4, for every row the block covers. The first
                    // index is checked against row and the second against colum, so Map is indexed
                    // [x, y].
                    int cnt_x = start_x + width;
                    int cnt_y = start_y + i;
                    if (cnt_x >= Manager.Ins.row || Manager.Ins.Map[cnt_x, cnt_y])
                    {
                        Debug.Log("不能移动");
                        return;
                    }
                }

                // The target is the anchor of the origin cell shifted by one, so the transform's
                // position always tracks the block's lowest-index cell.
                Vector3 targetPos = Manager.Ins.MapTransform[start_x + 1, start_y].position;

                if (!useProp)
                {
                    Manager.Ins.AddPlayerOp(transform, MoveDirection.right, transform.position, targetPos);
                }


                isMoving = true;

                Manager.Ins.audioManager.PlayStageMoveClip();

                // Map changes only when the tween completes. For a block at x 2..3, row 1, the
                // completion frees (2,1), takes (4,1) and sets start_x to 3.
                sequence.Append(transform.DOMove(targetPos, moveSpeed)).OnComplete(() =>
               {
                   //重新设置原来的状态false
                   for (int i = 0; i < height; i++)
                   {
                       Manager.Ins.Map[start_x, start_y + i] = false;
                       Manager.Ins.Map[start_x + width, start_y + i] = true;
                   }
                   start_x = start_x + 1;
                   isMoving = false;

                   UIManager.Ins.stepIndex.AddStep();

                   if(Manager.Ins.isHinting)
                   {
                       Manager.Ins.hintStepIndex++;
                       Manager.Ins.ShowHintHand();
                   }

                   JudgePassGame();
               });
            }
            else
            {
                //判定下一个位置是否可以重新设置位置
                for (int i = 0; i < height; i++)
                {
                    // Moving left enters column start_x - 1 and is refused at the grid's left
                    // edge.
                    int cnt_x = start_x - 1;
                    int cnt_y = start_y + i;
                    if (cnt_x < 0 || Manager.Ins.Map[cnt_x, cnt_y])
                    {
                        Debug.Log("不能移动");
                        return;
                    }
                }

                Vector3 targetPos = Manager.Ins.MapTransform[start_x - 1, start_y].position;

                if (!useProp)
                {
                    Manager.Ins.AddPlayerOp(transform, MoveDirection.left, transform.position, targetPos);
                }


                isMoving = true;

                Manager.Ins.audioManager.PlayStageMoveClip();

                sequence.Append(transform.DOMove(targetPos, moveSpeed)).OnComplete(() =>
                {
                    //重新设置原来的状态false
                    for (int i = 0; i < height; i++)
                    {
                        // Moving left frees the block's rightmost column, start_x + width - 1.
                        Manager.Ins.Map[start_x + width - 1, start_y + i] = false;
                        Manager.Ins.Map[start_x - 1, start_y + i] = true;
                    }
                    start_x = start_x - 1;
                    isMoving = false;

                    UIManager.Ins.stepIndex.AddStep();

                    if (Manager.Ins.isHinting)
                    {
                        Manager.Ins.hintStepIndex++;
                        Manager.Ins.ShowHintHand();
                    }

                    JudgePassGame();
                });

            }
        }
        else  //y方向移动
        {
            if (subValue.y >= 0)  //up
            {
                //判定下一个位置是否可以重新设置位置
                for (int i = 0; i < width; i++)
                {
                    // Moving up enters row start_y + height across all width columns, bounded by
                    // colum.
                    int cnt_x = start_x + i;
                    int cnt_y = start_y + height;
                    if (cnt_y >= Manager.Ins.colum || Manager.Ins.Map[cnt_x, cnt_y])
                    {
                        Debug.Log("不能移动");
                        return;
                    }
                }

                Vector3 targetPos = Manager.Ins.MapTransform[start_x, start_y + 1].position;

                if (!useProp)
                {
                    Manager.Ins.AddPlayerOp(transform, MoveDirection.up, transform.position, targetPos);
                }

                isMoving = true;

                Manager.Ins.audioManager.PlayStageMoveClip();

                sequence.Append(transform.DOMove(targetPos, moveSpeed)).OnComplete(() =>
                {
                    //重新设置原来的状态false
                    for (int i = 0; i < width; i++)
                    {
                        Manager.Ins.Map[start_x + i, start_y] = false;
                        Manager.Ins.Map[start_x + i, start_y + height] = true;
                    }

                    start_y = start_y + 1;
                    isMoving = false;

                    UIManager.Ins.stepIndex.AddStep();

                    if (Manager.Ins.isHinting)
                    {
                        Manager.Ins.hintStepIndex++;
                        Manager.Ins.ShowHintHand();
                    }

                    JudgePassGame();
                });
            }
            else
            {
                //判定下一个位置是否可以重新设置位置
                for (int i = 0; i < width; i++)
                {
                    int cnt_x = start_x + i;
                    int cnt_y = start_y - 1;
                    // Moving down enters row start_y - 1 and, on completion, frees the top row
                    // start_y + height - 1.
                    if (cnt_y < 0 || Manager.Ins.Map[cnt_x, cnt_y])
                    {
                        Debug.Log("不能移动");
                        return;
                    }
                }

                Vector3 targetPos = Manager.Ins.MapTransform[start_x, start_y - 1].position;

                if (!useProp)
                {
                    Manager.Ins.AddPlayerOp(transform, MoveDirection.down, transform.position, targetPos);
                }

                isMoving = true;

                Manager.Ins.audioManager.PlayStageMoveClip();

                sequence.Append(transform.DOMove(targetPos, moveSpeed)).OnComplete(() =>
                {
                    //重新设置原来的状态false
                    for (int i = 0; i < width; i++)
                    {
                        Manager.Ins.Map[start_x + i, start_y + height - 1] = false;
                        Manager.Ins.Map[start_x + i, start_y - 1] = true;
                    }

                    start_y = start_y - 1;
                    isMoving = false;

                    UIManager.Ins.stepIndex.AddStep();

                    if (Manager.Ins.isHinting)
                    {
                        Manager.Ins.hintStepIndex++;
                        Manager.Ins.ShowHintHand();
                    }

                    JudgePassGame();
                });
            }
        }
    }



    public void JudgePassGame()
    {
        // Runs after every completed move. The level is won only when the character matches and
        // the block's lowest-index cell sits exactly on targetX, targetY.
        if (charValue == Manager.Ins.targetChar  && start_x == Manager.Ins.targetX && start_y == Manager.Ins.targetY)
        {
            Debug.Log("通关");

            if(Manager.Ins.isHinting)
            {
                Manager.Ins.isHinting = false;
                Manager.Ins.HintHand.DOKill();
                Manager.Ins.HintHand.gameObject.SetActive(false);
                Manager.Ins.hintStepIndex = 0;
            }

            passLevelEffect.Show();

            Manager.Ins.audioManager.PlayWinClip();         


            //获取当前关卡的数据
            PassLevelData tempLevelData = Manager.Ins.CurrentPlayLevel.passLevelData;

            // StarNum is read before UpdateLevelInfo overwrites it with this run's 1 to 3 stars,
            // so the pass-level gold is granted only while the stored stars are still zero, that
            // is, on the first pass.
            if (tempLevelData.StarNum==0)
            {
                UIManager.Ins.gold.AddGoldNum(Manager.Ins.configData.GetGold_PassLevel,true);
            }

            //判断当前关卡星级
            UIManager.Ins.UpdateLevelInfo(tempLevelData);


            // Saved progress is a JSON dictionary from level index to PassLevelData, stored under
            // the difficulty's name.
            string tempJsonString = PlayerPrefs.GetString(tempLevelData.DifficultyType);
            Dictionary<int, PassLevelData> tmpLvDataDict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(tempJsonString);
            // LevelNum is indexed with GetDifficultType_Int() - 1, so that value counts from 1;
            // the entry read is the highest level index of this difficulty.
            int tmpMaxLvIndex = Manager.Ins.LevelNum[Manager.Ins.GetDifficultType_Int() - 1];
            // With 30 levels, passing level 12 adds level 13 at zero stars, which unlocks it.
            // Passing 30 fails the range test and reaches the next branch. An already stored next
            // level is left as it is.
            if (!tmpLvDataDict.ContainsKey(tempLevelData.LevelIndex+1) && (tempLevelData.LevelIndex + 1)<= tmpMaxLvIndex)
            {
                tmpLvDataDict.Add(tempLevelData.LevelIndex + 1, new PassLevelData(tempLevelData.DifficultyType, tempLevelData.LevelIndex+1, 0));


                string levelData = JsonConvert.SerializeObject(tmpLvDataDict);
                PlayerPrefs.SetString(tempLevelData.DifficultyType, levelData);

                //设置对应关卡的解锁情况                      
                Manager.Ins.AllLevelItem[tempLevelData.LevelIndex + 1].SetPassData
                    (new PassLevelData(tempLevelData.DifficultyType, tempLevelData.LevelIndex + 1, 0),true);
            }
            else if (tempLevelData.LevelIndex == tmpMaxLvIndex)
            {
                // Returning here means the last level of a difficulty schedules neither the sink
                // animation nor the next-level dialog.
                Manager.Ins.tips.Show("恭喜", "您已通过所有关卡，请继续下一难度关卡！", "确定", "关闭");
                return;
            }

            //自动将物块下移
            CancelInvoke("AutoMoveDown");
            // Cancelling first keeps a repeated win from scheduling the same call twice.
            Invoke("AutoMoveDown", 0.4f);

            //关卡信息存储
            CancelInvoke("ShowNextLevelTips");
            Invoke("ShowNextLevelTips", 2f);

        }
    }

    public void AutoMoveDown()
    {
        // Killing the block's tweens first stops any move tween, and the block then sinks 4 units
        // along -z over one second.
        transform.DOKill();
        transform.DOMove(transform.position - Vector3.forward * 4, 1f);

    }

    public void ShowNextLevelTips()
    {
        // The OK button only closes the dialog, while the second button runs NextLevel. The star
        // count comes from GetStarNum, which rereads the step counter.
        Manager.Ins.tips.Show("恭喜", "过关！", "确定", "下一关", null, NextLevel,true,UIManager.Ins.GetStarNum());
    }

    public void RePlay()
    {
        Debug.Log("重玩");
    }

    public void NextLevel()
    {
        Debug.Log("下一关");

        // The next level's item is looked up in AllLevelItem by index. LevelPageToPlay then
        // applies its own lock test and gold charge to it.
        int tmpNextLvIndex = Manager.Ins.CurrentPlayLevel.passLevelData.LevelIndex + 1;

        UIManager.Ins.LevelPageToPlay(Manager.Ins.AllLevelItem[tmpNextLvIndex]);

    }

}
