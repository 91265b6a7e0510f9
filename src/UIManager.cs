/*
 * Drives screen changes by hiding and showing panels with delays and keeping Manager.Ins.gameScene
 * in step. The screens run login, difficulty select, level select, then play. The forward methods
 * advance one screen, and BackBtnClick steps back one. It also scores a finished level from its
 * step count, stores the stars in PlayerPrefs JSON, and checks whether the previous difficulty is
 * complete.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
public class UIManager : SingletonMonobehaviour<UIManager>
{

    public Wood Wood;
    public PlayBtn PlayBtn;
    public DifficultySelect difficultySelect;
    public BackBtn backBtn;
    public Gold gold;
    public LevelSelect levelSelect;
    public Number number;
    public Music music;

    public Award award;
    public AboutBtn aboutBtn;
    public SignIn singIn;
    public LevelPageOp levelPageOp;
    public PropPanel propPanel;


    public Manager manager;
    public LevelIndex levelIndex;

    public StepIndex stepIndex;

    public QianDao qianDao;

    public Loading loading;

    public Notice notice;

    public BestStepNum bestStepNum;



    private void OnEnable()
    {

        // The numeric arguments to the Show calls are start delays in seconds, which stagger the
        // panels' entrances.
        loading.Show();

        ShowLoginPanel();
    }

    public void ShowLoginPanel()
    {
        PlayBtn.Show(0);
        Wood.Show(0);

        music.Show(0);

        award.Show(0.1f);

        aboutBtn.Show(0.2f);

        singIn.Show(0.3f);


        Manager.Ins.gameScene = GameScene.Login;
    }

    public void BackBtnClick()
    {
        Manager.Ins.audioManager.PlayUIClip();

        // Leaving any screen while a hint is running stops the hint hand and clears the hint flag.
        if(Manager.Ins.isHinting)
        {
            Manager.Ins.StopHintHand();
            Manager.Ins.isHinting = false;
        }

        // The checks run from the earliest screen to the latest, and each branch sets a screen
        // that no later check matches, so one press goes back exactly one screen. In the reverse
        // order, Play would fall through to LevelSelect and then to DifficultSelect in one press.
        if (Manager.Ins.gameScene == GameScene.DifficultSelect)
        {
            difficultySelect.Hide();
            backBtn.Hide();
            gold.Hide();

            PlayBtn.Show(0.7f);
            Wood.Show(0.7f);

            Manager.Ins.gameScene = GameScene.Login;
        }

        if (Manager.Ins.gameScene == GameScene.LevelSelect)
        {
            levelSelect.Hide();
            number.Hide();
            levelPageOp.Hide();

            difficultySelect.Show(0.1f);
            music.Show(0);
            award.Show(0.1f);
            aboutBtn.Show(0.2f);
            singIn.Show(0.3f);

          

            Manager.Ins.gameScene = GameScene.DifficultSelect;
        }

        if (Manager.Ins.gameScene == GameScene.Play)
        {
            levelSelect.Show();

            Manager.Ins.gameScene = GameScene.LevelSelect;

            // Leaving play clears the board before the level page returns.
            manager.ClearScene();


            manager.fram.Hide();


            propPanel.Hide();

            levelIndex.Hide();
            stepIndex.Hide();

            levelPageOp.Show(0.5f);

            // Re-enables the page control that LevelPageToPlay disabled.
            levelSelect.SetControl(true);

            bestStepNum.gameObject.SetActive(false);




        }


    }


    public void LoginToDifficult()
    {
        Manager.Ins.audioManager.PlayUIClip();

        PlayBtn.Hide();
        Wood.Hide();

        difficultySelect.Show(0.5f);
        backBtn.Show(0.5f);
        gold.Show(0.5f);

        Manager.Ins.gameScene = GameScene.DifficultSelect;

    }

    public void DifficultToLevel()
    {
        Manager.Ins.audioManager.PlayUIClip();

        difficultySelect.Hide();
        levelSelect.Show(0.8f);
        music.Hide();
        singIn.Hide();
        award.Hide();
        aboutBtn.Hide();

        levelPageOp.Show(0.5f);
        Manager.Ins.gameScene = GameScene.LevelSelect;
    }


    public void LevelPageToPlay(LevelItem item)
    {
        Manager.Ins.audioManager.PlayUIClip();

        
        // A level counts as locked while its lock image is active.
        if (item.levelLock.gameObject.activeSelf)
        {
            Manager.Ins.tips.Show("提示", "关卡未解锁");
            return;
        }

        if (!Manager.Ins.isHinting)
        {
            // Normal play charges ConsumeGold_Level only if the balance stays at zero or more:
            // with 10 gold and a cost of 20 the tip is shown and nothing starts. While hinting,
            // ConsumeGold_Hint is charged instead.
            if (Manager.Ins.gold.GetGoldNum() - Manager.Ins.configData.ConsumeGold_Level >= 0)
            {
                Manager.Ins.gold.SubGoldNum(Manager.Ins.configData.ConsumeGold_Level);
            }
            else
            {
                Manager.Ins.tips.Show("提示", "金币不足，可通过观看广告来获得");
                return;
            }
        }
        else
        {
            Manager.Ins.gold.SubGoldNum(Manager.Ins.configData.ConsumeGold_Hint);
        }


        //记录当前正在游玩的关卡数据
        Manager.Ins.CurrentPlayLevel = item;

        // CurrentPlayLevel, set just above, is what Stage.JudgePassGame and Stage.NextLevel read
        // to find the level's data and index.
        levelSelect.HideCurrentPage(item);


        levelSelect.SetControl(false);

        number.gameObject.SetActive(false);

        levelPageOp.Hide();

        propPanel.Show(0.5f);


        levelIndex.Show(item.passLevelData.LevelIndex.ToString());
        // Resets the step counter that AddStep increments and GetStarNum reads.
        stepIndex.Show("0");

        backBtn.gameObject.SetActive(false);

        CancelInvoke("ShowPlayScene");
        // The board is built after 0.5 seconds, and cancelling first keeps two quick clicks from
        // building it twice.
        Invoke("ShowPlayScene", 0.5f);

       

        Manager.Ins.gameScene = GameScene.Play;


    }

    public void ShowPlayScene()
    {
        
        UIManager.Ins.backBtn.gameObject.SetActive(false);

        manager.InitScene();
    }



    /// <summary>
    /// 更新关卡信息
    /// 判断当前关卡通关步数是否符合要求，修改对应星级
    /// </summary>
    public void UpdateLevelInfo(PassLevelData levelData)
    {

        //判断当前关卡是否已经存储，已经存储则对应修改
        levelData.StarNum = GetStarNum();

        // StarNum has just been set to this run's result. Only a level already stored is written,
        // and its stored stars are replaced by this run's count whatever they were, then its level
        // item is refreshed.
        string tempJsonString = PlayerPrefs.GetString(levelData.DifficultyType);
        Dictionary<int, PassLevelData> tmpLvDataDict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(tempJsonString);

        //已经存储了该关卡的情况
        if(tmpLvDataDict.ContainsKey(levelData.LevelIndex))
        {
            tmpLvDataDict[levelData.LevelIndex] = levelData;
            string newLevelData = JsonConvert.SerializeObject(tmpLvDataDict);
            PlayerPrefs.SetString(levelData.DifficultyType, newLevelData);

            Manager.Ins.AllLevelItem[levelData.LevelIndex].SetPassData(levelData, true);

        }

    }

    public int GetStarNum()
    {
        // With a 5-step solution, up to 10 steps gives 3 stars, 11 to 20 gives 2, and more than 20
        // gives 1. Since the counter is never negative, the result is always 1 to 3.
        int solutionStepNum = Manager.Ins.LevelData.stepList.Count;
        int currentStepIndex = stepIndex.GetStep();
        int tmpStarNum = 0;
        if (currentStepIndex <= solutionStepNum * 2)
        {
            tmpStarNum = 3;
        }
        if (currentStepIndex > solutionStepNum * 2 && currentStepIndex <= solutionStepNum * 4)
        {
            tmpStarNum = 2;
        }
        if (currentStepIndex > solutionStepNum * 4)
        {
            tmpStarNum = 1;
        }

        return tmpStarNum;
    }




    /// <summary>
    /// The first difficulty is always open. Each later one needs the previous difficulty's saved
    /// dictionary to hold as many entries as that difficulty has levels. An unknown name returns
    /// false.
    /// </summary>
    public bool LastDifficultIsOver()
    {
        //判断是哪一个难度
        if (Manager.Ins.CurrentDifficultyType == "初级")
        {
            return true;
        }
        if (Manager.Ins.CurrentDifficultyType == "中级")
        {
            //去判断初级是否已经通关

            Dictionary<int, PassLevelData> dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(PlayerPrefs.GetString("初级"));
            // Count includes every stored entry, including levels that JudgePassGame added at zero
            // stars when unlocking them.
            if (dict != null && dict.Count == Manager.Ins.LevelNum[0])
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (Manager.Ins.CurrentDifficultyType == "高级")
        {
            //去判断中级是否已经通关
            Dictionary<int, PassLevelData> dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(PlayerPrefs.GetString("中级"));
            if (dict != null && dict.Count == Manager.Ins.LevelNum[1])
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (Manager.Ins.CurrentDifficultyType == "专家")
        {
            //去判断高级是否已经通关
            Dictionary<int, PassLevelData> dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(PlayerPrefs.GetString("高级"));
            if (dict != null && dict.Count == Manager.Ins.LevelNum[2])
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (Manager.Ins.CurrentDifficultyType == "大师")
        {
            //去判断专家是否已经通关

            Dictionary<int, PassLevelData> dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(PlayerPrefs.GetString("专家"));
            if (dict != null && dict.Count == Manager.Ins.LevelNum[3])
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        return false;
    }

    /// <summary>
    /// Returns the difficulty before the current one. The first maps to itself, and an unknown name
    /// returns an empty string.
    /// </summary>
    public string GetLastDifficultName()
    {
        string tmpDifficultName = "";
        if (Manager.Ins.CurrentDifficultyType == "初级")
        {
            tmpDifficultName = "初级";
        }
        if (Manager.Ins.CurrentDifficultyType == "中级")
        {
            tmpDifficultName = "初级";
        }
        if (Manager.Ins.CurrentDifficultyType == "高级")
        {

            tmpDifficultName = "中级";
        }
        if (Manager.Ins.CurrentDifficultyType == "专家")
        {

            tmpDifficultName = "高级";
        }
        if (Manager.Ins.CurrentDifficultyType == "大师")
        {

            tmpDifficultName = "专家";
        }
        return tmpDifficultName;
    }
}
