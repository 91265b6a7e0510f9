/*
 * One page of sixteen level cells for the current difficulty. On the first Init the page maps the
 * difficulty name to its level count and PlayerPrefs key. It then reads the saved progress as JSON
 * keyed by level number, seeding level 1 if nothing is saved and UIManager allows it. Next it
 * fills this page's cells and pops them in column by column. Later Init calls skip loading and
 * only replay the entrance for active cells. Hide shrinks the cells and turns off swipe handling
 * on the LevelSelect three parents up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using DG.Tweening;

public class LevelPage : MonoBehaviour {

    public LevelItem[] levelItem;

    protected int pageIndex;

    public bool initFinished = false;

    private int MaxLevelNum;

    public void Init(int _pageIndex) {

        pageIndex = _pageIndex;

        if (initFinished) {
            // Re-entry path: cached cell data is kept, and only cells that are currently active
            // animate in again.
            for (int i = 0; i < 16; i++) {
                if (transform.GetChild(i).gameObject.activeSelf) {
                    // The delay staggers by column: cell 6 sits in column 2 and waits 0.5 s.
                    levelItem[i].Init(i % 4 * 0.1f + 0.3f);
                }
            }

            return;
        }

        string data = null;

        string dif = null;

        Dictionary<int, PassLevelData> dict = new Dictionary<int, PassLevelData>();

        // Each of the five difficulty names picks its slot in Manager.Ins.LevelNum and its
        // PlayerPrefs key; a name matching none leaves data and dif null.
        if (Manager.Ins.CurrentDifficultyType == "初级") {

            MaxLevelNum = Manager.Ins.LevelNum[0];

            data = PlayerPrefs.GetString("初级");
            dif = "初级";

        }
        if (Manager.Ins.CurrentDifficultyType == "中级") {

            MaxLevelNum = Manager.Ins.LevelNum[1];

            data = PlayerPrefs.GetString("中级");
            dif = "中级";

        }
        if (Manager.Ins.CurrentDifficultyType == "高级") {

            MaxLevelNum = Manager.Ins.LevelNum[2];

            data = PlayerPrefs.GetString("高级");
            dif = "高级";

        }
        if (Manager.Ins.CurrentDifficultyType == "专家") {

            MaxLevelNum = Manager.Ins.LevelNum[3];

            data = PlayerPrefs.GetString("专家");
            dif = "专家";

        }

        if (Manager.Ins.CurrentDifficultyType == "大师") {

            MaxLevelNum = Manager.Ins.LevelNum[4];

            data = PlayerPrefs.GetString("大师");
            dif = "大师";

        }

        // True only for a last page that is partly filled: with 40 levels, page 3 gives 48 > 40,
        // while with 48 levels page 3 is full and takes the else branch.
        if (pageIndex * 16 > MaxLevelNum) {
            if (string.IsNullOrEmpty(data) && UIManager.Ins.LastDifficultIsOver()) {
                //拿到进度，添加到Pro里
                dict.Add(1, new PassLevelData(dif, 1, 0));
                PlayerPrefs.SetString(dif, JsonConvert.SerializeObject(dict));
                data = PlayerPrefs.GetString(dif);
            }
            //拿到进度，添加到Pro里
            dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(data);
            // Keys are 1-based level numbers: page 2 covers loop values 16 to 31, which map to
            // child 0 to 15 and levels 17 to 32.
            for (int i = (pageIndex - 1) * 16; i < 16 * pageIndex; i++) {

                if (dict != null && dict.ContainsKey(i + 1)) {
                    transform.GetChild(i % 16).GetComponent<LevelItem>().SetPassData(dict[i + 1],true);
                }

            }
            // Only the filled cells animate: 40 levels give 40 % 16 = 8 cells on the last page.
            for (int i = 0; i < MaxLevelNum % 16; i++) {
                levelItem[i].Init(i % 4 * 0.1f + 0.3f);
            }
        }
        else {
            if (string.IsNullOrEmpty(data) && UIManager.Ins.LastDifficultIsOver()) {
                //拿到进度，添加到Pro里
                dict.Add(1, new PassLevelData(dif, 1, 0));
                PlayerPrefs.SetString(dif, JsonConvert.SerializeObject(dict));
                data = PlayerPrefs.GetString(dif);
            }
            //拿到进度，添加到Pro里
            dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(data);
            for (int i = (pageIndex - 1) * 16; i < 16 * pageIndex; i++) {

                if (dict != null && dict.ContainsKey(i + 1)) {
                    transform.GetChild(i % 16).GetComponent<LevelItem>().SetPassData(dict[i + 1], true);
                }

            }
            //加载关卡Item
            for (int i = 0; i < 16; i++) {
                levelItem[i].Init(i % 4 * 0.1f + 0.3f);
            }

        }

        // From here on, Init skips loading, so progress saved later is not read again by this
        // page.
        initFinished = true;

    }

    public void Hide(LevelItem item = null) {
        transform.parent.parent.parent.GetComponent<LevelSelect>().enabled = false;
        //按顺序消失
        if (item == null) {
            for (int i = 0; i < 16; i++) {
                levelItem[i].Hide(i % 4 * 0.1f);
            }
        }
        else {
            for (int i = 0; i < 16; i++) {
                // Cells fall away outward from the tapped one at 800 units per second: a cell 400
                // units away waits 0.5 s.
                levelItem[i].Hide(Vector3.Distance(item.transform.position, levelItem[i].transform.position) / 800);
            }
        }



    }

    IEnumerator ResetStage() {

        yield return new WaitForEndOfFrame();
        // Clearing the flag after the frame ends makes the next Init load progress again.
        initFinished = false;
    }

}
