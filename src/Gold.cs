/*
 * Shows the coin counter and animates changes to it, saving every new value to PlayerPrefs under
 * "Gold". The displayed Text is the only store of the running total: GetGoldNum parses it back,
 * and each change writes it again through SetGoldNum. AddGoldNum and SubGoldNum show a floating
 * tip, then count one coin per short pulse of the number. Each pulse's onComplete calls the same
 * method again with one fewer coin. leftGoldNum holds the coins still to count, so a new call that
 * interrupts a running chain can settle them at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Gold : MonoBehaviour {

    public Text goldNum;

    public Text addGoldTips;

    public Text subGoldTips;

    public Transform ZhuanShi;

    public Sequence tipsSequence;

    public Sequence ZhuanShiSequence;

    // Coins the running pulse chain has still to count: positive for an add, negative for a
    // subtract.
    protected int leftGoldNum;

    /// <summary>
    /// DOKill(true) completes any running scale tween first, so the zero scale set below is not
    /// overwritten by an older tween.
    /// </summary>
    public void Show(float time = 0) {

        transform.DOKill(true);
        gameObject.SetActive(true);

        transform.localScale = Vector3.zero;

        Invoke("Delay", time);

    }

    public void Delay() {
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
    }

    public void Hide() {
        transform.DOKill(true);

        transform.DOScale(Vector3.zero, 0.5f).onComplete = delegate () {
            gameObject.SetActive(false);
        };
    }

    public int GetGoldNum() {
        // int.Parse throws if the Text holds anything but an integer, so the label must always be
        // written through SetGoldNum.
        return int.Parse(goldNum.text);
    }

    public void SetGoldNum(int num) {

        goldNum.text = num.ToString();

        PlayerPrefs.SetString("Gold", num.ToString());
       
    }

    /// <summary>
    /// Worked case, AddGoldNum(3) at 10: the first call shows 11 and leaves 2. After each 0.14 s
    /// pulse the next call adds one, giving 12 and then 13. AddGoldNum(0) then stops the chain.
    /// </summary>
    public void AddGoldNum(int num,bool showTips = true) {

        if (showTips) {
            addGoldTips.gameObject.SetActive(true);
            subGoldTips.gameObject.SetActive(false);

            // Resetting the colour restores the alpha that the previous fade left at zero.
            addGoldTips.color = new Color(0, 255, 0, 255);

            if (tipsSequence != null) {
                tipsSequence.Kill();
            }
            tipsSequence = DOTween.Sequence();
            addGoldTips.text = "+" + num.ToString();
            addGoldTips.transform.localPosition = Vector3.zero;
            Vector3 endPos = addGoldTips.transform.parent.position + Vector3.up * 50;
            tipsSequence.Insert(0, addGoldTips.transform.DOScale(Vector3.one * 2, 0.5f));
            tipsSequence.Insert(0.5f, addGoldTips.transform.DOScale(Vector3.one * 1, 0.5f));
            // The tip grows to double size over 0.5 s, shrinks back over the next 0.5 s, and rises
            // 50 units above its parent over 1.5 s.
            tipsSequence.Insert(0, addGoldTips.transform.DOMove(endPos, 1.5f));

            tipsSequence.Insert(0.5f, addGoldTips.DOFade(0, 1));

        }

        // A zero amount still shows its tip but changes no coins.
        if (num == 0) {
            return;
        }

        SetGoldNum(GetGoldNum() + 1);
        //增加显示动画
        if (ZhuanShiSequence != null) {
            // Killing the previous pulse drops its onComplete, so the coins an earlier call had
            // still to count are added at once.
            ZhuanShiSequence.Kill();
            SetGoldNum(GetGoldNum() + leftGoldNum);
        }
        leftGoldNum = num - 1;
        ZhuanShiSequence = DOTween.Sequence();
        ZhuanShiSequence.Insert(0, goldNum.transform.DOScale(Vector3.one*1.5f, 0.07f).SetEase(Ease.InOutCubic));
        ZhuanShiSequence.Insert(0.07f, goldNum.transform.DOScale(Vector3.one * 1, 0.07f).SetEase(Ease.InOutCubic)).onComplete = delegate () {
            num = num - 1;
            // Cleared before the recursive call, so that call's Kill-and-settle step adds nothing
            // for this finished pulse.
            leftGoldNum = 0;
            AddGoldNum(num, false);
        };

    }

    public void SubGoldNum(int num, bool showTips = true) {
        if (showTips) {
            addGoldTips.gameObject.SetActive(false);
            subGoldTips.gameObject.SetActive(true);

            subGoldTips.color = new Color(255,0,0,255);

            if(tipsSequence != null) {
                tipsSequence.Kill();
            }
            tipsSequence = DOTween.Sequence();
            subGoldTips.text = "-" + num.ToString();
            subGoldTips.transform.localPosition = Vector3.zero;
            Vector3 endPos = subGoldTips.transform.parent.position + Vector3.up *50;
            tipsSequence.Insert(0, subGoldTips.transform.DOScale(Vector3.one * 2, 0.5f));
            tipsSequence.Insert(0.5f, subGoldTips.transform.DOScale(Vector3.one * 1, 0.5f));
            tipsSequence.Insert(0, subGoldTips.transform.DOMove(endPos, 1.5f));

            tipsSequence.Insert(0.5f, subGoldTips.DOFade(0, 1));

        }

        if (num == 0)
            return;

        // Mirrors AddGoldNum with a negative remainder: SubGoldNum(3) takes one coin now and sets
        // leftGoldNum to -2, which an interrupting call adds back as a subtraction.
        SetGoldNum(GetGoldNum() - 1);

        if (ZhuanShiSequence != null) {
            ZhuanShiSequence.Kill();
            SetGoldNum(GetGoldNum() + leftGoldNum);
        }
        leftGoldNum = 1 - num;
        ZhuanShiSequence = DOTween.Sequence();
        ZhuanShiSequence.Insert(0, goldNum.transform.DOScale(Vector3.one * 1.5f, 0.07f).SetEase(Ease.InOutCubic));
        ZhuanShiSequence.Insert(0.07f, goldNum.transform.DOScale(Vector3.one * 1, 0.07f).SetEase(Ease.InOutCubic)).onComplete = delegate () {
            num = num - 1;
            leftGoldNum = 0;
            SubGoldNum(num, false);
        };

    }

}
