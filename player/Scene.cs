// What the game's Unity scene would hold, built in code under an inactive root: the objects, the
// game's components and the references between them, blank placeholders for art and sound, labels
// for what a player reads, and each button with the method that the scene binds it to.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// Builds the object tree and its references once, in the constructor; ScenePlayer then reads
    /// the exposed fields and the buttons map to tap, print and find the board.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Created before any other object, so that every object below can hang under it and take
        /// on its inactive state.
        /// </summary>
        public readonly GameObject root = new GameObject("Scene");
        public readonly Transform canvas;
        public readonly Manager manager;
        public readonly UIManager ui;
        public readonly AudioManager audio;
        /// <summary>
        /// The parent of the level pages; ScenePlayer counts its active children as the pages and
        /// picks one by the scrollbar.
        /// </summary>
        public readonly Transform pageContent;
        public readonly Scrollbar scrollbar;
        public readonly QianDao qianDao;
        public readonly InputField feedback;

        /// <summary>Each button by the player's command, with the object tapped and what it calls.</summary>
        public readonly Dictionary<string, (GameObject target, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

        public Scene()
        {
            // Deactivated before anything is added. Node leaves children active by default, but
            // they stay inactive in the hierarchy until ScenePlayer activates this root once
            // construction is finished.
            root.SetActive(false);
            // The manager gets this camera's transform below.
            var camera = Add<Camera>("Main Camera", root.transform);

            // Effects and music get separate sources, so a one-shot effect does not replace the
            // looping music clip.
            audio = Add<AudioManager>("Audio", root.transform);
            audio.bgmSource = Add<AudioSource>("BGM", audio.transform);
            audio.effectSource = Add<AudioSource>("Effects", audio.transform);
            audio.bgmClip = new AudioClip("背景音乐");
            audio.stageMoveClip = new AudioClip("移动");
            audio.winClip = new AudioClip("过关");
            audio.uiClip = new AudioClip("点击");

            manager = Add<Manager>("Manager", root.transform);
            manager.camera = camera.transform;
            manager.audioManager = audio;
            manager.Move = Add<Toggle>("Move", manager.transform);
            var board = Node("Board", root.transform);
            manager.mapParent = Node("Map", board);
            // The floor cell is an inactive template that manager.MapPrefab points at; its
            // TextMesh child is inactive too.
            var floor = Add<MapItem>("Floor", manager.mapParent, false);
            floor.text = Add<TextMesh>("Text", floor.transform, false);
            manager.MapPrefab = floor.transform;
            manager.StageParent = Node("Stages", board);
            // One inactive template per block size under StageParent. ScenePlayer.Blocks takes
            // only active children of StageParent, so these templates never appear on the printed
            // board.
            manager.stage_1x1 = Block("Stage1x1", 1, 1);
            manager.stage_2x1 = Block("Stage2x1", 2, 1);
            manager.stage_1x2 = Block("Stage1x2", 1, 2);
            manager.stage_3x1 = Block("Stage3x1", 3, 1);
            manager.stage_1x3 = Block("Stage1x3", 1, 3);
            manager.stage_2x2 = Block("Stage2x2", 2, 2);
            // The wall template is created inactive, so ScenePlayer.Board, which takes only active
            // walls, never prints it.
            manager.fram = Add<Frame>("Frame", board, false);
            manager.fram.wall = Node("Wall", manager.fram.transform, false);
            // Starts hidden; ScenePlayer follows its position from frame to frame to tell the
            // hint's direction.
            manager.HintHand = Node("HintHand", board, false);

            // ScenePlayer prints only the texts under this node, so anything meant to be read must
            // hang below it.
            canvas = Node("Canvas", root.transform);
            ui = Add<UIManager>("UIManager", canvas);
            ui.manager = manager;
            ui.Wood = Widget<Wood>("Wood", canvas, "华容道");
            ui.PlayBtn = Widget<PlayBtn>("PlayBtn", canvas, "开始游戏");
            ui.PlayBtn.uiManager = ui;
            // One tap calls the press handler and then the release handler, in that order, within
            // a single call.
            Button("play", ui.PlayBtn.gameObject, () =>
            {
                ui.PlayBtn.OnGamePlayBtnClickDown();
                ui.PlayBtn.OnGamePlayBtnClickUp();
            });

            ui.difficultySelect = Add<DifficultySelect>("DifficultySelect", canvas, false);
            // Command numbers start at 1: "difficulty 3" passes "高级" to OnDifficultBtnClick.
            var names = new[] { "初级", "中级", "高级", "专家", "大师" };
            for (int i = 0; i < names.Length; i++)
            {
                // Copied into a variable declared inside the loop body, so each lambda gets its
                // own name. A lambda that captured the for-loop variable i would see its last
                // value.
                var name = names[i];
                Button("difficulty " + (i + 1), Label(name, ui.difficultySelect.transform, name).gameObject, () => ui.difficultySelect.OnDifficultBtnClick(name));
            }

            var levelSelect = ui.levelSelect = Add<LevelSelect>("LevelSelect", canvas, false);
            // The ScrollRect only sits on the panel; which page shows is read from the scrollbar
            // value alone.
            levelSelect.gameObject.AddComponent<ScrollRect>();
            scrollbar = levelSelect.scrollbar = Add<Scrollbar>("Scrollbar", levelSelect.transform);
            pageContent = levelSelect.content = Node("Content", Node("Viewport", levelSelect.transform));
            // The page template holds 16 inactive items in a 4 by 4 grid with 200 units between
            // them. For example, i = 5 gives column 1 and row 1, at (200, -200). ScenePlayer.Page
            // reads children 0 to 15 in this order, four per row.
            var page = Add<LevelPage>("LevelPage", pageContent, false);
            page.levelItem = new LevelItem[16];
            for (int i = 0; i < 16; i++)
            {
                var item = page.levelItem[i] = Add<LevelItem>("Level" + (i + 1), page.transform, false);
                item.transform.localPosition = new Vector3(i % 4 * 200, -(i / 4) * 200, 0);
                // The number and the stars start hidden and the lock starts shown, so until other
                // code changes them an item prints as "[锁]".
                item.levelNumber = Label("Number", item.transform, "", false);
                item.levelLock = Label("Lock", item.transform, "锁").transform;
                item.star1 = Label("Star1", item.transform, "★", false).transform;
                item.star2 = Label("Star2", item.transform, "★", false).transform;
                item.star3 = Label("Star3", item.transform, "★", false).transform;
            }
            levelSelect.levelPagePrefab = page.transform;
            // The page-number widget is shared: the UI manager and the level selector both hold
            // the same Number.
            ui.number = levelSelect.number = Widget<Number>("PageNumber", canvas, "", false);

            ui.levelPageOp = Add<LevelPageOp>("LevelPageOp", canvas, false);
            Button("prev", Label("Prev", ui.levelPageOp.transform, "<").gameObject, levelSelect.LeftPageClick);
            Button("next", Label("Next", ui.levelPageOp.transform, ">").gameObject, levelSelect.RightPageClick);

            // The level and step panels start hidden; the manager fills AllLevelNum and
            // BestStepNum.
            var levelInfo = Node("LevelInfo", canvas, false);
            Label("Label", levelInfo, "关卡");
            ui.levelIndex = Widget<LevelIndex>("LevelIndex", levelInfo, "");
            manager.AllLevelNum = Label("AllLevelNum", levelInfo, "");
            var stepInfo = Node("StepInfo", canvas, false);
            Label("Label", stepInfo, "步数");
            ui.stepIndex = Widget<StepIndex>("StepIndex", stepInfo, "0");
            ui.bestStepNum = Add<BestStepNum>("BestStep", canvas, false);
            Label("Label", ui.bestStepNum.transform, "最少步数");
            manager.BestStepNum = Label("BestStepNum", ui.bestStepNum.transform, "");

            ui.propPanel = Add<PropPanel>("PropPanel", canvas, false);
            // The prop buttons call the manager's methods directly, with no UIManager between.
            Button("undo", Label("UnDo", ui.propPanel.transform, "撤销").gameObject, manager.UnDoOneStep);
            Button("replay", Label("RePlay", ui.propPanel.transform, "重玩").gameObject, manager.RePlay);
            Button("hint", Label("Hint", ui.propPanel.transform, "提示").gameObject, manager.Hint);

            ui.backBtn = Widget<BackBtn>("BackBtn", canvas, "返回", false);
            Button("back", ui.backBtn.gameObject, ui.BackBtnClick);

            // The manager and the UI manager hold the same Gold component.
            var gold = manager.gold = ui.gold = Add<Gold>("Gold", canvas, false);
            Label("Label", gold.transform, "金币");
            gold.goldNum = Label("GoldNum", gold.transform, "0");
            gold.addGoldTips = Label("AddGoldTips", gold.transform, "", false);
            gold.subGoldTips = Label("SubGoldTips", gold.transform, "", false);
            gold.ZhuanShi = Node("ZhuanShi", gold.transform);

            // Music starts active, with the close label shown and the open label hidden, so at
            // first only "music off" can be tapped.
            ui.music = Add<Music>("Music", canvas);
            ui.music.audioManager = audio;
            ui.music.closeBtn = Label("CloseBtn", ui.music.transform, "关闭音乐").transform;
            ui.music.openBtn = Label("OpenBtn", ui.music.transform, "打开音乐", false).transform;
            Button("music off", ui.music.closeBtn.gameObject, ui.music.CloseBGM);
            Button("music on", ui.music.openBtn.gameObject, ui.music.OpenBGM);

            var share = Add<Share>("Share", canvas, false);
            Label("Text", share.transform, "分享给好友");
            Button("close share", Label("Close", share.transform, "关闭").gameObject, share.Hide);
            ui.award = Widget<Award>("Award", canvas, "分享");
            // The award and about buttons open their panels through lambdas, while their close
            // buttons are bound to Hide directly.
            Button("award", ui.award.gameObject, () => share.Show());

            var about = Add<AboutPanel>("AboutPanel", canvas, false);
            Label("Title", about.transform, "意见反馈");
            // The "type" command sets this field's text, and the screen prints it in brackets.
            feedback = about.inputFile = Add<InputField>("Input", about.transform);
            Button("submit", Label("Submit", about.transform, "提交").gameObject, about.Submit);
            Button("close about", Label("Close", about.transform, "关闭").gameObject, about.Hide);
            ui.aboutBtn = Widget<AboutBtn>("AboutBtn", canvas, "关于");
            Button("about", ui.aboutBtn.gameObject, () => about.Show());

            // Seven day entries, each with an active day label and an "已签到" label that starts
            // hidden.
            qianDao = ui.qianDao = Add<QianDao>("QianDao", canvas, false);
            qianDao.info = Label("Info", qianDao.transform, "");
            var days = Node("Days", qianDao.transform);
            qianDao.days = new Transform[7];
            for (int i = 0; i < 7; i++)
            {
                // Declared inside the loop body, so each day's click lambda captures its own
                // transform.
                var day = qianDao.days[i] = Node("Day" + (i + 1), days);
                day.gameObject.AddComponent<QianDaoItem>();
                Label("Label", day, "第" + (i + 1) + "天");
                Label("OK", day, "已签到", false);
                Button("day " + (i + 1), day.gameObject, () => qianDao.OnQianDaoItemClick(day));
            }
            qianDao.gold = Label("Gold", qianDao.transform, "", false).transform;
            // These three buttons change and clear the sign-in days through QianDao's own methods.
            Button("day+1", Label("AddDay", qianDao.transform, "+1天").gameObject, qianDao.AddDay_Test);
            Button("day-1", Label("SubDay", qianDao.transform, "-1天").gameObject, qianDao.SubDay_Test);
            Button("clearsignin", Label("Clear", qianDao.transform, "清除签到").gameObject, qianDao.ClearData);
            Button("close signin", Label("Close", qianDao.transform, "关闭").gameObject, qianDao.Close);
            ui.singIn = Widget<SignIn>("SignIn", canvas, "签到");
            ui.singIn.QianDaoPanel = qianDao.transform;
            Button("signin", ui.singIn.gameObject, ui.singIn.OnSingInClick);

            // The notice object stays active, but its panel starts hidden, so none of its texts
            // print until the panel is shown.
            var notice = ui.notice = Add<Notice>("Notice", canvas);
            notice.panel = Node("Panel", notice.transform, false);
            notice.title = Label("Title", notice.panel, "");
            notice.content = Label("Content", notice.panel, "");
            notice.toggle = Widget<Toggle>("DontShow", notice.panel, "不再显示");
            // The command only ever sets the toggle to on; no command turns it off.
            Button("notice off", notice.toggle.gameObject, () => notice.toggle.isOn = true);
            Button("close notice", Label("Close", notice.panel, "关闭").gameObject, notice.Close);

            // The same Tips component serves the manager's messages and the win screen, whose
            // stars start shown inside the hidden WinStar.
            var tips = manager.tips = Add<Tips>("Tips", canvas, false);
            tips.title = Label("Title", tips.transform, "");
            tips.content = Label("Content", tips.transform, "");
            tips.OkText = Label("OkBtn", tips.transform, "");
            tips.CancelText = Label("CancelBtn", tips.transform, "");
            Button("ok", tips.OkText.gameObject, tips.OkBtnClick);
            Button("cancel", tips.CancelText.gameObject, tips.CancelBtnClick);
            tips.winStar = Add<WinStar>("WinStar", tips.transform, false);
            tips.winStar.star1 = Label("Star1", tips.winStar.transform, "★").transform;
            tips.winStar.star2 = Label("Star2", tips.winStar.transform, "★").transform;
            tips.winStar.star3 = Label("Star3", tips.winStar.transform, "★").transform;

            ui.loading = Widget<Loading>("Loading", canvas, "加载中...", false);
            // An active node with no label: it can be tapped while the canvas is visible, but it
            // never prints a text.
            Button("resetgold", Node("ResetGold", canvas).gameObject, manager.ClearShaHeData);
        }

        // A block template: its collider covers its cells from the lower-left one, on the "Stage" layer.
        Transform Block(string name, int width, int height)
        {
            // Each size is an inactive Stage under StageParent, on the "Stage" layer.
            var stage = Add<Stage>(name, manager.StageParent, false);
            stage.gameObject.layer = LayerMask.NameToLayer("Stage");
            var box = stage.gameObject.AddComponent<BoxCollider>();
            // Cells are one unit wide and centered on whole coordinates, so the box is shifted
            // from the lower-left cell. For a 2x1 block, center (0.5, 0, 0) and size (2, 1, 1)
            // span x from -0.5 to 1.5, which covers cells 0 and 1.
            box.center = new Vector3((width - 1) * 0.5f, 0, (height - 1) * 0.5f);
            box.size = new Vector3(width, 1, height);
            stage.stagemodel = Add<StageModel>("Model", stage.transform);
            stage.number = Add<TextMesh>("Number", stage.transform);
            stage.ActorPic = Node("ActorPic", stage.transform, false);
            // Starts hidden; ScenePlayer.Board prints "过关特效!" while it is active on any shown
            // block.
            stage.passLevelEffect = Add<PassLevelEffect>("PassLevelEffect", stage.transform, false);
            return stage.transform;
        }

        /// <summary>
        /// The dictionary indexer overwrites, so a second button registered under the same command
        /// replaces the first.
        /// </summary>
        void Button(string command, GameObject target, Action click) => buttons[command] = (target, click);

        /// <summary>
        /// The parent is set before the active state, so the new node ends up under its parent with
        /// the flag it was given.
        /// </summary>
        static Transform Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.SetActive(active);
            return go.transform;
        }

        static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new() =>
            Node(name, parent, active).gameObject.AddComponent<T>();

        static Text Label(string name, Transform parent, string text, bool active = true)
        {
            var label = Add<Text>(name, parent, active);
            label.text = text;
            return label;
        }

        // A component on an object that also shows a label.
        static T Widget<T>(string name, Transform parent, string text, bool active = true) where T : Component, new()
        {
            var component = Add<T>(name, parent, active);
            // The label and the component share one object, so TextOf reads both at once. For
            // example, the DontShow toggle prints as "[ ] 不再显示".
            component.gameObject.AddComponent<Text>().text = text;
            return component;
        }
    }
}
