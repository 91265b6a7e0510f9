/*
 * Runs one sliding-block puzzle level and the gold costs around it. Start gives the device a
 * lasting id and sends HTTP requests for the per-difficulty level counts and for ConfigData, whose
 * callback loads the saved gold. InitScene resets the lists, clears the scene and posts for the
 * current level. ReadData then validates the JSON, lays out tiles and blocks on a grid, fills the
 * Map occupancy array and finds the target corner. Update turns a mouse drag on a block into a
 * Stage.MoveStage call, and while isHinting is set it allows only the hinted block and direction;
 * moves added through AddPlayerOp are what UnDoOneStep reverses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using Newtonsoft.Json;
using System;
using BestHTTP;

public class Manager : SingletonMonobehaviour<Manager>
{
    public Transform markAppPane;

    public Example example;

    public GameScene gameScene;

    public Gold gold;

    public Tips tips;
    //当前游戏关卡所有对象的父物体
    public Transform camera;
    public Transform mapParent;
    public Transform StageParent;
    public Transform MapPrefab;
    [HideInInspector]
    public int row;
    [HideInInspector]
    public int colum;

    /// <summary>
    /// Occupancy grid indexed [x, y]; ReadData rebuilds it for each level and sets true every cell
    /// that a placed block covers.
    /// </summary>
    public bool[,] Map;

    /// <summary>
    /// Tile transform for each grid cell, which ReadData reads to place each block at the position
    /// of its first cell.
    /// </summary>
    public Transform[,] MapTransform;

    //舞台物体
    public Transform stage_1x1;
    public Transform stage_1x2;
    public Transform stage_1x3;
    public Transform stage_2x1;
    public Transform stage_3x1;
    public Transform stage_2x2;

    public Toggle Move;

    public Frame fram;


    //一关完成后记录的放置图片的地方
    protected List<MapItem> PlaceMapList;


    /// <summary>
    /// Blocks created by ReadData. ClearScene and InitScene replace it with a new list and ReadData
    /// adds to it, so one of them must run before a level is read.
    /// </summary>
    protected List<Transform> StageList;
    /// <summary>
    /// Block being dragged; it is set by the press that hits a block and cleared on release.
    /// </summary>
    protected Transform currentSelectStage;

    /// <summary>
    /// Screen position where the drag began; each later frame measures the drag from this point.
    /// </summary>
    protected Vector3 stageMoveOriginPos;

    /// <summary>
    /// Distance in screen pixels the pointer must travel from the press point before a drag moves a
    /// block.
    /// </summary>
    protected float stageMoveJudgeLength = 50;

    /// <summary>
    /// Next Id given to a created block; neither ClearScene nor InitScene resets it, so ids keep
    /// rising from level to level.
    /// </summary>
    public int stageIdIndex = 0;
    // 游戏中的所有操作记录，用于撤销
    public List<PlayerOp> playerOpList;

    public string UserName;

    // 当前关卡的信息
    public string CurrentDifficultyType;

    //正在进行游戏的关卡信息
    public LevelItem CurrentPlayLevel;

    //所有关卡信息，包括已经通过和未通关的
    public Dictionary<int,LevelItem> AllLevelItem;

    //游戏数据
    public Data LevelData;


    /// <summary>
    /// While true, Update accepts only the block and direction named by stepList[hintStepIndex],
    /// and UnDoOneStep refuses to run.
    /// </summary>
    public bool isHinting = false;

    public Transform HintHand;

    //记录提示消耗到第几步了
    public int hintStepIndex;

    public Text AllLevelNum;
    public Text BestStepNum;
    public Data MapData;

    [HideInInspector]
    public bool isLogined; //是否登录

    //记录每个关卡 有多少个 
    public List<int> LevelNum;

    /// <summary>
    /// Filled by GetConfigDataCallback; the gold checks in UnDoOneStep, RePlay and Hint read it, so
    /// they need that response to have arrived first.
    /// </summary>
    public ConfigData configData;

    public AudioManager audioManager;

    //记录每个关卡，达到目标时的位置，用于计算和目标点的距离,即对角线长度
    public int targetX = int.MaxValue;

    public int targetY = int.MaxValue;

    /// <summary>
    /// Ends as the value of the last TargetValue entry that ReadData enumerates.
    /// </summary>
    public char targetChar;
    // Start is called before the first frame update
    void Start()
    {
        // A generated GUID is stored under UserID only when none is saved, so the id stays the
        // same across launches.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("UserID")))
        {
            PlayerPrefs.SetString("UserID", Guid.NewGuid().ToString());
        }
        isLogined = true;
        playerOpList = new List<PlayerOp>();
        AllLevelItem = new Dictionary<int, LevelItem>();
        LevelNum = new List<int>();
        LevelData = new Data();
        // Both requests are asynchronous, so LevelNum stays empty and configData stays unset until
        // their callbacks run.
        GetLevelNum();
        GetConfigData();


    }

    // Update is called once per frame
    void Update()
    {
        // Dragging works only while the Move toggle is on; InitScene turns it on.
        if (Input.GetMouseButton(0) && Move.isOn)
        {
            // When no block is held yet, a ray from the pointer, up to 100 units long and limited
            // to the Stage layer, picks one.
            if (currentSelectStage == null)
            {
                //射线检测
                int layermask = 1 << LayerMask.NameToLayer("Stage");
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hitInfo, 100, layermask))
                {
                    Debug.DrawLine(ray.origin, hitInfo.point);
                    var stage = hitInfo.collider.transform;

                    //判断是否是在提示步骤中
                    if (isHinting)
                    {
                        // Each step string names the block by its first character and the
                        // direction by its third, one of 右, 左, 上 or 下; in hint mode a press on any
                        // other block is ignored.
                        var HintCharValue = LevelData.stepList[hintStepIndex].Substring(0, 1);
                        if (stage.GetComponent<Stage>().charValue.ToString() == HintCharValue)
                        {
                            currentSelectStage = stage;
                            stageMoveOriginPos = Input.mousePosition;
                        }
                    }
                    else
                    {
                        currentSelectStage = stage;
                        stageMoveOriginPos = Input.mousePosition;
                    }

                }

            }
            else
            {


                var endMousePos = Input.mousePosition; // 移动后的鼠标距离屏幕左下角的坐标
                var dis = Vector3.Distance(stageMoveOriginPos, endMousePos); // 移动前后鼠标的距离

                // Once past the threshold, every frame the button stays down passes MoveStage the
                // whole vector from the press point, not the change since the last frame.
                if (dis >= stageMoveJudgeLength)
                {
                    var moveMouseVector = Input.mousePosition - stageMoveOriginPos;






                    if (isHinting)
                    {
                        var HintDir = LevelData.stepList[hintStepIndex].Substring(2, 1);
                        // The larger axis decides the direction. For a drag of (80, 30) the
                        // horizontal test wins, so with hint 右 the move goes through, while hint 左
                        // or any vertical hint blocks it.
                        if (Mathf.Abs(moveMouseVector.x) >= Mathf.Abs(moveMouseVector.y))
                        {
                            if (moveMouseVector.x > 0 && HintDir == "右")
                            {
                                currentSelectStage.GetComponent<Stage>().MoveStage(moveMouseVector);
                            }
                            else if (moveMouseVector.x < 0 && HintDir == "左")
                            {
                                currentSelectStage.GetComponent<Stage>().MoveStage(moveMouseVector);
                            }
                        }
                        else
                        {
                            if (moveMouseVector.y > 0 && HintDir == "上")
                            {
                                currentSelectStage.GetComponent<Stage>().MoveStage(moveMouseVector);
                            }
                            else if (moveMouseVector.y < 0 && HintDir == "下")
                            {
                                currentSelectStage.GetComponent<Stage>().MoveStage(moveMouseVector);
                            }
                        }

                    }
                    else
                    {
                        currentSelectStage.GetComponent<Stage>().MoveStage(moveMouseVector);
                    }
                }


            }
        }

        // Release ends the drag, so the next press must hit a block again.
        if (Input.GetMouseButtonUp(0) && Move.isOn)
        {
            currentSelectStage = null;
            stageMoveOriginPos = Vector3.zero;
        }
    }

    //网络获取游戏数据
    public void ReadData(string str)
    {
        Data data = null;
        // Text that is not level JSON, or none when the request failed, is invalid data too.
        if (str != null)
        {
            try
            {
                data = JsonConvert.DeserializeObject<Data>(str);
            }
            catch (JsonException)
            {
            }
        }
        // On bad data the loader is hidden, LevelData keeps its previous value and nothing is
        // built.
        if (!IsLevelDataValid(data))
        {
            UIManager.Ins.loading.Hide();
            return;
        }
        LevelData = data;
        // The solution's step count is shown as the best step count.
        BestStepNum.text = LevelData.stepList.Count.ToString();

        BestStepNum.transform.parent.gameObject.SetActive(true);
        // lieNum counts the distinct x columns (key % row) among target cells, and fram.Init gets
        // the grid size, the first target's column and that count; keys 9 and 10 with row 4 give
        // columns 1 and 2, so lieNum is 2.
        var lieNum = 0;
        List<int> list = new List<int>();
        foreach (var item in LevelData.TargetValue.Keys)
        {
            var le = item % LevelData.row;
            if (!list.Contains(le))
            {
                list.Add(le);
                lieNum++;
            }
        }
        fram.Init(LevelData.row, LevelData.col, LevelData.TargetValue.First().Key % LevelData.row, lieNum);
        var map = LevelData.map;
        var row = LevelData.row;
        var col = LevelData.col;


        Ins.row = row;
        Ins.colum = col;


        // x = row*0.5 - 0.5 centres the camera over tile x positions 0 to row-1, for example 1.5
        // for row 4, and the height rises by 2.5 per row, giving 13.5 for row 4.
        camera.transform.position = new Vector3((row * 0.5f - 0.5f), 2.5f * row + 0.5f + 3f, colum * 0.5f - 0.5f);
        camera.GetComponent<Camera>().fieldOfView = 40;



        //把数据全都转换成数字
        char[,] mapArray = new char[row, col];
        // map holds col lines of row characters each. Index i becomes x = i % row and y =
        // col-1-i/row, so the first line lands at the largest y. With row 4 and col 5, i = 6 maps
        // to (2, 3), and the validation guarantees every index fits.
        for (int i = 0; i < map.Length; i++)
        {
            var index_y = i / row;

            mapArray[i % row, col - 1 - index_y] = map[i];
        }


        //unique
        List<char> characters = new List<char>();
        // Distinct block characters in first-seen order; a space is an empty cell and gets no
        // block.
        for (int i = 0; i < map.Length; i++)
        {
            if (!characters.Contains(map[i]) && map[i] != ' ')
            {
                characters.Add(map[i]);
            }
        }

        //初始化map

        Map = new bool[row, col];
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                Map[i, j] = false;
            }
        }

        MapTransform = new Transform[row, col];
        //放置Map
        foreach (var item in characters)
        {
            // len counts the cells holding this character, and (iniX, iniY) is the first one met
            // when scanning x then y, that is the lowest x and then the lowest y within it.
            var len = 0;
            //放置 
            //并且寻找起始位置
            int iniX = 0;
            int iniY = 0;
            var isFirst = true;
            for (int i = 0; i < row; i++)
            {

                for (int j = 0; j < col; j++)
                {
                    if (mapArray[i, j] == item)
                    {
                        //记录初始位置
                        if (isFirst)
                        {
                            iniX = i;
                            iniY = j;
                            isFirst = false;
                        }
                        len++;
                    }

                    // Tiles are placed at world (i, 0, j), one unit per cell, and MapTransform
                    // keeps the tile for each cell so block positions can be copied from it.
                    var newMap = GameObject.Instantiate(MapPrefab.gameObject);
                    newMap.gameObject.SetActive(true);
                    newMap.transform.SetParent(mapParent);
                    newMap.transform.position = new Vector3(i, 0, j);
                    newMap.GetComponent<MapItem>().Init(i, j);
                    MapTransform[i, j] = newMap.transform;
                }
            }

            // The cell count and the neighbours of the first cell pick the prefab; a count outside
            // 1 to 4 creates no block.
            if (len == 1) //父物体X*1
            {
                GameObject stage = GameObject.Instantiate(stage_1x1.gameObject);

                stage.gameObject.SetActive(true);
                stage.transform.parent = StageParent;
                //设置起始位置
                stage.GetComponent<Stage>().InitPos(iniX, iniY);
                stage.GetComponent<Stage>().Id = stageIdIndex++;
                stage.GetComponent<Stage>().charValue = item;
                stage.GetComponent<Stage>().width = 1;
                stage.GetComponent<Stage>().height = 1;
                stage.transform.position = MapTransform[iniX, iniY].position;
                StageList.Add(stage.transform);
                Map[iniX, iniY] = true;
                // The block whose character equals the value of the first target entry gets its
                // ActorPic shown.
                if (LevelData.TargetValue.First().Value == item)
                {
                    stage.GetComponent<Stage>().ActorPic.gameObject.SetActive(true);
                }

            }
            if (len == 2)
            {
                // With two cells, a match at the next x gives a 2-wide block and a match at the
                // next y gives a 2-tall one. For 'A' at (1,2) and (2,2), iniX is 1 and
                // mapArray[2,2] is 'A', so stage_2x1 covers Map[1,2] and Map[2,2].
                if (iniX + 1 <= row - 1 && mapArray[iniX + 1, iniY] == item) //
                {
                    GameObject stage = GameObject.Instantiate(stage_2x1.gameObject);
                    stage.gameObject.SetActive(true);
                    stage.transform.parent = StageParent;
                    //设置起始位置
                    stage.GetComponent<Stage>().InitPos(iniX, iniY);
                    stage.GetComponent<Stage>().Id = stageIdIndex++;
                    stage.GetComponent<Stage>().charValue = item;
                    stage.GetComponent<Stage>().width = 2;
                    stage.GetComponent<Stage>().height = 1;
                    stage.transform.position = MapTransform[iniX, iniY].position;
                    Map[iniX, iniY] = true;
                    Map[iniX + 1, iniY] = true;
                    StageList.Add(stage.transform);

                    if (LevelData.TargetValue.First().Value == item)
                    {
                        stage.GetComponent<Stage>().ActorPic.gameObject.SetActive(true);
                    }
                }
                if (iniY + 1 <= col - 1 && mapArray[iniX, iniY + 1] == item)
                {
                    GameObject stage = GameObject.Instantiate(stage_1x2.gameObject);
                    stage.gameObject.SetActive(true);
                    stage.transform.parent = StageParent;
                    //设置起始位置
                    stage.GetComponent<Stage>().InitPos(iniX, iniY);
                    stage.GetComponent<Stage>().Id = stageIdIndex++;
                    stage.GetComponent<Stage>().charValue = item;
                    stage.GetComponent<Stage>().width = 1;
                    stage.GetComponent<Stage>().height = 2;
                    //记录
                    stage.transform.position = MapTransform[iniX, iniY].position;
                    Map[iniX, iniY] = true;
                    Map[iniX, iniY + 1] = true;
                    StageList.Add(stage.transform);
                    if (LevelData.TargetValue.First().Value == item)
                    {
                        stage.GetComponent<Stage>().ActorPic.gameObject.SetActive(true);
                    }
                }
            }
            if (len == 3)
            {
                // Three cells follow the same test two steps out, giving a 3-wide or a 3-tall
                // block.
                if (iniX + 2 <= row - 1 && mapArray[iniX + 2, iniY] == item) //父物体X*1
                {
                    GameObject stage = GameObject.Instantiate(stage_3x1.gameObject);
                    stage.gameObject.SetActive(true);
                    stage.transform.parent = StageParent;
                    //设置起始位置
                    stage.GetComponent<Stage>().InitPos(iniX, iniY);
                    stage.GetComponent<Stage>().Id = stageIdIndex++;
                    stage.GetComponent<Stage>().charValue = item;
                    stage.GetComponent<Stage>().width = 3;
                    stage.GetComponent<Stage>().height = 1;
                    stage.transform.position = MapTransform[iniX, iniY].position;
                    Map[iniX, iniY] = true;
                    Map[iniX + 1, iniY] = true;
                    Map[iniX + 2, iniY] = true;
                    StageList.Add(stage.transform);
                    if (LevelData.TargetValue.First().Value == item)
                    {
                        stage.GetComponent<Stage>().ActorPic.gameObject.SetActive(true);
                    }
                }
                if (iniY + 2 <= col - 1 && mapArray[iniX, iniY + 2] == item)
                {
                    GameObject stage = GameObject.Instantiate(stage_1x3.gameObject);
                    stage.gameObject.SetActive(true);
                    stage.transform.parent = StageParent;
                    //设置起始位置
                    stage.GetComponent<Stage>().InitPos(iniX, iniY);
                    stage.GetComponent<Stage>().Id = stageIdIndex++;
                    stage.GetComponent<Stage>().charValue = item;
                    stage.GetComponent<Stage>().width = 1;
                    stage.GetComponent<Stage>().height = 3;
                    stage.transform.position = MapTransform[iniX, iniY].position;
                    Map[iniX, iniY] = true;
                    Map[iniX, iniY + 1] = true;
                    Map[iniX, iniY + 2] = true;
                    StageList.Add(stage.transform);
                    if (LevelData.TargetValue.First().Value == item)
                    {
                        stage.GetComponent<Stage>().ActorPic.gameObject.SetActive(true);
                    }
                }

            }

            // Four cells make a 2x2 block only if one more cell fits past the first in both x and
            // y; all four cells are then marked.
            if (len == 4 && iniX + 1 <= row - 1 && iniY + 1 <= col - 1) //父物体 2*2
            {
                GameObject stage = GameObject.Instantiate(stage_2x2.gameObject);
                stage.gameObject.SetActive(true);
                stage.transform.parent = StageParent;
                //设置起始位置
                stage.GetComponent<Stage>().InitPos(iniX, iniY);
                stage.GetComponent<Stage>().Id = stageIdIndex++;
                stage.GetComponent<Stage>().charValue = item;
                stage.GetComponent<Stage>().width = 2;
                stage.GetComponent<Stage>().height = 2;
                //记录

                stage.transform.position = MapTransform[iniX, iniY].position;
                //这里因为2x2图形解析不出左上、右上、左下的位置，这里暴力设置起来
                Map[iniX, iniY] = true;
                Map[iniX + 1, iniY] = true;
                Map[iniX, iniY + 1] = true;
                Map[iniX + 1, iniY + 1] = true;
                if (LevelData.TargetValue.First().Value == item)
                {
                    stage.GetComponent<Stage>().ActorPic.gameObject.SetActive(true);
                }
            }
        }

        //遍历，获取目标点的位置
        //初始化 targetX,targetY

        targetX = int.MaxValue;
        targetY = int.MaxValue;
        foreach (var item in LevelData.TargetValue)
        {
            targetChar = item.Value;
            // targetX and targetY keep the smallest x and y over all target cells, using the same
            // index mapping as the layout; they are reset to int.MaxValue above for each level, so
            // the first cell always replaces them.
            var tempTargetX = item.Key % row; //列，从左往右

            // Keys 9 and 10 with row 4 and col 5 give (1, 2) and (2, 2), which leaves targetX at 1
            // and targetY at 2.
            var tempTargetY = col - 1 - item.Key / row;//从上到下，第几行
            if (tempTargetX < targetX)
            {
                targetX = tempTargetX;
            }
            if (tempTargetY < targetY)
            {
                targetY = tempTargetY;
            }
        }
        UIManager.Ins.backBtn.gameObject.SetActive(true);
        // In hint mode the hand is shown only after the blocks exist, since ShowHintHand looks
        // them up under StageParent.
        if (isHinting)
        {
            ShowHintHand();
        }
        UIManager.Ins.loading.Hide();
       
    }

    /// <summary>
    /// Rejects data that ReadData could not build from: missing parts, no target, non-positive
    /// sizes, a map whose length is not row*col (multiplied as long so large sizes cannot
    /// overflow), or a step shorter than three characters, which Update and ShowHintHand read at
    /// indexes 0 and 2.
    /// </summary>
    private static bool IsLevelDataValid(Data data)
    {
        if (data == null || data.map == null || data.stepList == null || data.TargetValue == null || data.TargetValue.Count == 0)
        {
            return false;
        }
        if (data.row <= 0 || data.col <= 0 || (long)data.row * data.col != data.map.Length)
        {
            return false;
        }
        foreach (var step in data.stepList)
        {
            if (step == null || step.Length < 3)
            {
                return false;
            }
        }
        return true;
    }



    public void InitScene()
    {
        //单关的关卡数据，游戏通关的判定
        PlaceMapList = new List<MapItem>();
        // The lists are replaced before ClearScene runs, and GetLevelData only sends a request;
        // the level appears later, when ReadData runs from the callback.
        StageList = new List<Transform>();
        playerOpList = new List<PlayerOp>(); //清空操作记录

        ClearScene();
        GetLevelData();
        Move.isOn = true; //可以走的
    }

    //获取关卡数据
    public void GetLevelData()
    {
        UIManager.Ins.loading.Show();
        // The posted difficulty is the 1-to-5 number from GetDifficultType_Int.
        HTTPRequest request = new HTTPRequest(new Uri("http://203.0.113.10:8042/GetOneLevelData.php"), HTTPMethods.Post, GetLevelDataCallback);
        request.AddField("difficultyType", GetDifficultType_Int().ToString());
        request.AddField("levelIndex", CurrentPlayLevel.passLevelData.LevelIndex.ToString());
        request.Send();

        //游戏界面初始化的时候将关卡总数也初始化
        AllLevelNum.text = "/" + LevelNum[GetDifficultType_Int() - 1].ToString();

    }

    public void GetLevelDataCallback(HTTPRequest request, BestHTTP.HTTPResponse response)
    {
        // A missing response becomes null, which ReadData treats as invalid data.
        ReadData(response == null ? null : response.DataAsText);
    }

    /// <summary>
    /// 重置当前游戏场景关卡
    /// </summary>
    public void ClearScene()
    {
        PlaceMapList = new List<MapItem>();
        StageList = new List<Transform>();

        // Only active children are destroyed. Every tile and block that ReadData creates is
        // activated, and inactive children stay; Unity destroys them at the end of the frame, not
        // at once.
        foreach (Transform item in mapParent)
        {
            if (item.gameObject.activeSelf)
                Destroy(item.gameObject);
        }
        foreach (Transform item in StageParent)
        {
            if (item.gameObject.activeSelf)
                Destroy(item.gameObject);
        }

        //清空座标
        playerOpList.Clear();
    }

    /// <summary>
    /// Records a move for UnDoOneStep, which undoes the newest entry first.
    /// </summary>
    public void AddPlayerOp(Transform stage, MoveDirection direction, Vector3 OriPos, Vector3 TargetPos)
    {
        playerOpList.Add(new PlayerOp(stage, direction, OriPos, TargetPos));
    }

    public void UnDoOneStep()
    {

        // The checks run in the order hint mode, then gold, then history, and nothing is charged
        // unless all of them pass.
        if (Ins.isHinting)
        {
            Ins.tips.Show("提示", "提示过程中，不能进行撤销操作", "确定", "取消", null, null, false);
            return;
        }

        // Refused when the balance would drop below zero, for example 3 gold against a cost of 5;
        // a balance exactly equal to the cost is allowed.
        if (Ins.gold.GetGoldNum() - Ins.configData.ConsumeGold_UnDo < 0)
        {
            Ins.tips.Show("提示", "金币不足，可通过观看广告来获得", "确定", "取消", null, null, false);
            return;
        }
        if (playerOpList.Count == 0)
        {
            Ins.tips.Show("提示", "已经是最后一步了", "确定", "取消", null, null, false);
            return;
        }
        //消耗金币
        Ins.gold.SubGoldNum(Ins.configData.ConsumeGold_UnDo);

        // Gold is taken before the move. The newest recorded move is reversed by a one-unit vector
        // opposite its direction, in the same screen-style axes Update passes (up is +y), with the
        // second MoveStage argument set to true.
        var lastOp = playerOpList.Last();

        //方向取反

        if (lastOp.direction == MoveDirection.right)
        {
            lastOp.stage.GetComponent<Stage>().MoveStage(new Vector3(-1, 0, 0), true);
        }
        if (lastOp.direction == MoveDirection.left)
        {
            lastOp.stage.GetComponent<Stage>().MoveStage(new Vector3(1, 0, 0), true);
        }
        if (lastOp.direction == MoveDirection.up)
        {
            lastOp.stage.GetComponent<Stage>().MoveStage(new Vector3(0, -1, 0), true);
        }
        if (lastOp.direction == MoveDirection.down)
        {
            lastOp.stage.GetComponent<Stage>().MoveStage(new Vector3(0, 1, 0), true);
        }

        // The entry is removed after the reverse move, so the next undo reaches the move before
        // it.
        playerOpList.Remove(lastOp);

    }
    /// <summary>
    /// Leaves hint mode and stops the hand before reloading the level; the gold test compares
    /// against ConsumeGold_Level, and this method subtracts no gold itself.
    /// </summary>
    public void RePlay()
    {
        //清空操作记录
        //不需要检测消耗到底有没有
        if (Ins.isHinting)
        {
            Ins.StopHintHand();
            Ins.isHinting = false;
        }

        if (Ins.gold.GetGoldNum() - Ins.configData.ConsumeGold_Level >= 0)
        {
            ClearScene();
            UIManager.Ins.LevelPageToPlay(CurrentPlayLevel);

        }
        else
        {
            Ins.tips.Show("提示", "金币不足，可通过观看广告来获得", "确定", "取消", null, null, false);
        }
    }

    public void Hint()
    {

        // With enough gold, hint mode restarts from step 0 and the level is reloaded, and ReadData
        // shows the hand once the blocks exist; this method subtracts no gold.
        if (Ins.gold.GetGoldNum() - Ins.configData.ConsumeGold_Hint >= 0)
        {
            isHinting = true;
            hintStepIndex = 0;
            ClearScene();
            UIManager.Ins.LevelPageToPlay(CurrentPlayLevel);

        }
        else
        {
            Ins.tips.Show("提示", "金币不足，可通过观看广告来获得", "确定", "取消", null, null, false);
        }
    }


    public void GetLevelNum()
    {
        HTTPRequest request = new HTTPRequest(new Uri("http://203.0.113.10:8042/GetLevelNum.php"), HTTPMethods.Post, GetNetDataCallback);

        request.Send();
    }

    public void GetNetDataCallback(HTTPRequest request, HTTPResponse response)
    {
        // LevelNum is replaced by the JSON list of per-difficulty level counts.
        Debug.Log(response.DataAsText);
        LevelNum = JsonConvert.DeserializeObject<List<int>>(response.DataAsText);
    }

    public void GetConfigData()
    {
        HTTPRequest request = new HTTPRequest(new Uri("http://203.0.113.10:8042/GetConfigData.php"), HTTPMethods.Post, GetConfigDataCallback);
        request.Send();
    }

    public void GetConfigDataCallback(HTTPRequest request, HTTPResponse response)
    {
        // The saved gold is a string stored under Gold. The first run seeds it with InitGold, and
        // later runs parse the saved value.
        configData = JsonConvert.DeserializeObject<ConfigData>(response.DataAsText);

        Debug.Log("获取ConfigData成功");
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("Gold")))
        {
            PlayerPrefs.SetString("Gold", configData.InitGold.ToString());
            gold.SetGoldNum(configData.InitGold);
        }
        else
        {
            gold.SetGoldNum(int.Parse(PlayerPrefs.GetString("Gold")));
        }
        UIManager.Ins.loading.Hide();
    }

    /// <summary>
    /// Maps the five difficulty names to 1 through 5; any other name returns 1.
    /// </summary>
    public int GetDifficultType_Int()
    {
        if (CurrentPlayLevel.passLevelData.DifficultyType == "初级")
        {
            return 1;
        }
        else if (CurrentPlayLevel.passLevelData.DifficultyType == "中级")
        {
            return 2;
        }
        else if (CurrentPlayLevel.passLevelData.DifficultyType == "高级")
        {
            return 3;
        }
        else if (CurrentPlayLevel.passLevelData.DifficultyType == "专家")
        {
            return 4;
        }
        else if (CurrentPlayLevel.passLevelData.DifficultyType == "大师")
        {
            return 5;
        }

        return 1;
    }

    public void ShowHintHand()
    {
        // Does nothing once hintStepIndex is past the last step.
        if (hintStepIndex < LevelData.stepList.Count)
        {
            HintHand.gameObject.SetActive(true);

            //提示的方向和stage
            Vector3 startPos = Vector3.zero;
            Vector3 targetPos = Vector3.zero;//目标方向

            //判断这一步的stage

            var stageCharValue = LevelData.stepList[hintStepIndex].Substring(0, 1);
            var dir = LevelData.stepList[hintStepIndex].Substring(2, 1);

            // The hand moves to the first block under StageParent whose character matches the
            // step, keeping its own height. 右 and 左 shift the target by one in x, and 上 and 下 by
            // one in z, matching the layout where the first map line sits at the largest z. If no
            // block matches, both points stay at zero.
            foreach (Transform item in StageParent)
            {
                if (item.GetComponent<Stage>().charValue.ToString() == stageCharValue)
                {
                    startPos = new Vector3(item.position.x, HintHand.position.y, item.position.z);
                    if (dir == "右")
                    {
                        targetPos = startPos + new Vector3(1, 0, 0);
                    }
                    if (dir == "左")
                    {
                        targetPos = startPos + new Vector3(-1, 0, 0);
                    }
                    if (dir == "上")
                    {
                        targetPos = startPos + new Vector3(0, 0, 1);
                    }
                    if (dir == "下")
                    {
                        targetPos = startPos + new Vector3(0, 0, -1);
                    }
                    break;
                }
            }



            // Killing old tweens first keeps a previous step's animation from fighting the new
            // one; the one-second move repeats 1000 times, restarting from startPos on each loop.
            HintHand.DOKill();
            HintHand.position = startPos;
            HintHand.DOMove(targetPos, 1).SetLoops(1000);
        }

    }

    public void StopHintHand()
    {
        // Tweens are killed before the hand is hidden, so it does not keep moving while inactive.
        HintHand.DOKill();
        HintHand.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the gold to 50, both the shown count and the saved string.
    /// </summary>
    public void ClearShaHeData()
    {
        gold.SetGoldNum(50);
    }
}
