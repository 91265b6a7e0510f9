/*
 * Level selection screen that builds one LevelPage per 16 levels of the current difficulty and
 * pages between them. Swipes are handled in Update, and page buttons move one page at a time.
 * Delay rebuilds the pages only when the difficulty has changed. During a rebuild it registers
 * every cell in Manager.Ins.AllLevelItem by level number and opens on the page that holds saved
 * progress. ShowPageIndex tweens the scrollbar and keeps horizontal scrolling off until the tween
 * ends; Update reads that flag to ignore drags during a snap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;

public class LevelSelect : MonoBehaviour {

    public Scrollbar scrollbar;

    public Transform content;

    public Transform levelPagePrefab;

    /// <summary>
    /// Page count for the current difficulty: ceil(level count / 16), set during Delay.
    /// </summary>
    protected int pageNum = 5;

    /// <summary>
    /// Current page, 1-based and kept in 1..pageNum by ShowPageIndex.
    /// </summary>
    protected int currentPageindex = 1;

    protected Dictionary<int, LevelPage> allPage = new Dictionary<int, LevelPage>();

    public Number number;

    /// <summary>
    /// Pointer x where the current swipe is measured from.
    /// </summary>
    protected float OriTouchX;

    /// <summary>
    /// Difficulty the pages were last built for; null forces a rebuild.
    /// </summary>
    protected string CurrentDifficultyType;

    private void Update() {

        if (Input.GetMouseButtonDown(0)) {
            if (pageNum == 0) {
                return;
            }
            GetComponent<ScrollRect>().horizontal = true;
            OriTouchX = Input.mousePosition.x;
            return;
        }

        if (Input.GetMouseButton(0)) {

            // While a snap tween runs, the anchor follows the pointer so that drag is not counted
            // once scrolling is re-enabled.
            if (!GetComponent<ScrollRect>().horizontal) {
                OriTouchX = Input.mousePosition.x;
                return;
            }

            // Past 100 px a swipe moves one page. On the first page it snaps back in place without
            // refreshing, and the last page is handled the same way below.
            if (Input.mousePosition.x - OriTouchX > 100) {
                if (currentPageindex == 1) {
                    ShowPageIndex(currentPageindex, true, true, false);
                }
                else {
                    currentPageindex = currentPageindex - 1;
                    ShowPageIndex(currentPageindex, true, true, true);
                }

                // Re-anchoring means one drag moves at most one page, because ShowPageIndex also
                // turns scrolling off until the tween ends.
                OriTouchX = Input.mousePosition.x;
                return;
            }
            if (Input.mousePosition.x - OriTouchX < -100) {
                if (currentPageindex == pageNum) {
                    ShowPageIndex(currentPageindex, true, true, false);
                }
                else {
                    currentPageindex = currentPageindex + 1;
                    ShowPageIndex(currentPageindex, true, true, true);
                }
                OriTouchX = Input.mousePosition.x;
                return;
            }
        }

        // On release, the view snaps to the current page without replaying the page number or the
        // cells.
        if (Input.GetMouseButtonUp(0)) {
            if (GetComponent<ScrollRect>().horizontal) {
                OriTouchX = 0;
                ShowPageIndex(currentPageindex, true, false, false);
            }
        }


    }

    public void Show(float time = 0) {
        transform.DOKill(true);
        Invoke("Delay", time);

    }

    public void Delay() {

        transform.DOKill(true);
        
        gameObject.SetActive(true);

        GetComponent<ScrollRect>().horizontal = false;

        if (Manager.Ins.CurrentDifficultyType != CurrentDifficultyType) {

            // Cleared before rebuilding because Dictionary.Add would throw on level numbers
            // already registered; allPage is cleared below for the same reason.
            Manager.Ins.AllLevelItem.Clear();

            CurrentDifficultyType = Manager.Ins.CurrentDifficultyType;

            allPage.Clear();
            currentPageindex = 1;

            foreach (Transform item in content) {
                // Only active children are destroyed, so inactive objects under content stay.
                if (item.gameObject.activeSelf) {
                    Destroy(item.gameObject);
                }
            }

            if (Manager.Ins.CurrentDifficultyType == "初级") {
                // Rounds up: 40 levels make 3 pages, and 48 levels make exactly 3.
                if (Manager.Ins.LevelNum[0] % 16 != 0) {
                    pageNum = Manager.Ins.LevelNum[0] / 16 + 1;
                }
                else {
                    pageNum = Manager.Ins.LevelNum[0] / 16;
                }
            }

            if (Manager.Ins.CurrentDifficultyType == "中级") {
                if (Manager.Ins.LevelNum[1] % 16 != 0) {
                    pageNum = Manager.Ins.LevelNum[1] / 16 + 1;
                }
                else {
                    pageNum = Manager.Ins.LevelNum[1] / 16;
                }
            }

            if (Manager.Ins.CurrentDifficultyType == "高级") {
                if (Manager.Ins.LevelNum[2] % 16 != 0) {
                    pageNum = Manager.Ins.LevelNum[2] / 16 + 1;
                }
                else {
                    pageNum = Manager.Ins.LevelNum[2] / 16;
                }
            }

            if (Manager.Ins.CurrentDifficultyType == "专家") {
                if (Manager.Ins.LevelNum[3] % 16 != 0) {
                    pageNum = Manager.Ins.LevelNum[3] / 16 + 1;
                }
                else {
                    pageNum = Manager.Ins.LevelNum[3] / 16;
                }
            }

            if (Manager.Ins.CurrentDifficultyType == "大师") {
                if (Manager.Ins.LevelNum[4] % 16 != 0) {
                    pageNum = Manager.Ins.LevelNum[4] / 16 + 1;
                }
                else {
                    pageNum = Manager.Ins.LevelNum[4] / 16;
                }
            }
            // With no levels, no pages are built and no page is shown; the difficulty is forgotten so
            // the next opening checks again.
            if (pageNum == 0) {
                Manager.Ins.tips.Show("提示", "没有对应关卡数据", "确定", "取消", null, null, false, 0);
                CurrentDifficultyType = null;
                return;
            }
            //初始化关卡进度
            Dictionary<int, PassLevelData> dict = JsonConvert.DeserializeObject<Dictionary<int, PassLevelData>>(PlayerPrefs.GetString(CurrentDifficultyType));

            // Opens on the page holding the last saved entry: 17 entries give 17 / 16 + 1 = page
            // 2, and 16 give page 1.
            if (dict != null) {
                if (dict.Count % 16 == 0) {
                    currentPageindex = dict.Count / 16;
                }
                else {
                    currentPageindex = dict.Count / 16 + 1;
                }

            }


            for (int i = 1; i <= pageNum; i++) {
                //添加关卡组
                GameObject obj = Instantiate(levelPagePrefab.gameObject);

                obj.transform.SetParent(content);
                obj.transform.localScale = Vector3.one;

                allPage.Add(i, obj.GetComponent<LevelPage>());

                obj.gameObject.SetActive(true);

                for (int j = 1; j <= obj.transform.childCount; j++) {
                    // Global level number of child j on page i: page 2, child 3 is level 19.
                    Manager.Ins.AllLevelItem.Add((i - 1) * 16 + j, obj.transform.GetChild(j - 1).GetComponent<LevelItem>());

                    if (dict != null && dict.ContainsKey((i - 1) * 16 + j)) {
                        obj.transform.GetChild(j - 1).GetComponent<LevelItem>().SetPassData(dict[(i - 1) * 16 + j],true);
                    }
                    else {
                        // Unsaved levels get zero-star data and stay locked.
                        obj.transform.GetChild(j - 1).GetComponent<LevelItem>().SetPassData(new PassLevelData(CurrentDifficultyType,(i - 1) * 16 + j, 0), false);
                    }
                }

            }
        }

        ShowPageIndex(currentPageindex);
    }

    public void Hide() {
        // A pending Delay would show the selector again.
        CancelInvoke("Delay");
        transform.DOKill(true);

        gameObject.SetActive(false);

        number.gameObject.SetActive(false);
    }

    public void ShowPageIndex(int index, bool animation = true, bool numberAnimation = true, bool refresh = true) {

        if (index < 1) {
            index = 1;
        }
        if (index > pageNum) {
            index = pageNum;
        }

        currentPageindex = index;

        // Scrollbar position is (index - 1) / (pageNum - 1): with 5 pages, page 3 maps to 0.5; a
        // single page maps to 0.
        float np = pageNum > 1 ? 1.0f / (pageNum - 1) : 0f;

        float value = index * np - np;

        if (numberAnimation) {
            // Shows the current page number through the Number component.
            number.Show(0, currentPageindex);
        }

        GetComponent<ScrollRect>().horizontal = false;

        if (animation) {

            if (refresh) {
                // refresh replays the page's entrance; swipes that hit an edge pass false, so the
                // cells are not re-animated.
                allPage[currentPageindex].Init(currentPageindex);
            }

            // Horizontal scrolling comes back only when the 1 s tween completes, which also ends
            // Update's drag-ignoring.
            DOTween.To(() => scrollbar.value, x => scrollbar.value = x, value, 1f).SetEase(Ease.OutQuad).onComplete = delegate () {
                GetComponent<ScrollRect>().horizontal = true;
            };

        }
        else {
            scrollbar.value = value;
            Debug.Log(scrollbar.value);
            Debug.Log(GetComponent<ScrollRect>().horizontal);
            if (refresh) {
                allPage[currentPageindex].Init(currentPageindex);
            }
            GetComponent<ScrollRect>().horizontal = true;
        }

    }

    public void LeftPageClick() {
        // No bounds check here; ShowPageIndex clamps the result to 1..pageNum.
        currentPageindex = currentPageindex - 1;
        ShowPageIndex(currentPageindex);
    }
    public void RightPageClick() {
        currentPageindex = currentPageindex + 1;
        ShowPageIndex(currentPageindex);
    }

    public void HideCurrentPage(LevelItem item) {
        // Throws if no page is built for currentPageindex, for instance after a difficulty with no
        // levels.
        allPage[currentPageindex].Hide(item);
    }

    public void SetControl(bool b) {
        if (b) {
            GetComponent<LevelSelect>().enabled = true;
            GetComponent<ScrollRect>().enabled = true;
        }
        else {
            // Turning control off leaves this component enabled; LevelPage.Hide disables it
            // separately, and only SetControl(true) re-enables it.
            GetComponent<ScrollRect>().enabled = false;
        }
    }

}
