/*
 * A shared modal dialog. Show fills the title, content and button labels, stores the two button
 * callbacks and scales the panel in, optionally with the star panel. Each button hides both panels
 * and then runs its stored callback, if any.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class Tips : MonoBehaviour
{
    public Text title;

    public Text content;

    public Text OkText;

    public Text CancelText;

    public System.Action OKCallback;

    public System.Action CancelCallback;

    public WinStar winStar;
    public void Show(string title,string content,string OkText="确定", string CancelText = "取消", System.Action OKCallback = null, System.Action CancelCallback = null,bool Win=false,int starNum=0)
    {
        // The panel restarts from zero scale on every Show and pops to full size with an OutBack
        // overshoot.
        transform.localScale = Vector3.zero;

        gameObject.SetActive(true);

        transform.DOKill();
        transform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);

        this.title.text = title;

        this.content.text = content;

        this.OkText.text = OkText;

        this.CancelText.text = CancelText;

        // Each Show replaces both stored callbacks, so a call that leaves them at the default
        // gives its buttons no action beyond closing.
        this.OKCallback = OKCallback;

        this.CancelCallback = CancelCallback;
        // Moving the panel to the last sibling draws it above the other UI under the same parent.
        transform.SetAsLastSibling();

        if(Win)
        {
            winStar.Show(starNum);
        }
    }
    public void OkBtnClick()
    {
        Manager.Ins.audioManager.PlayUIClip();

        // The dialog is hidden before the callback runs, so a callback that calls Show again
        // leaves the new dialog open.
        gameObject.SetActive(false);

        winStar.gameObject.SetActive(false);

        if(OKCallback!=null)
        {
            OKCallback();
        }


       
    }
    public void CancelBtnClick()
    {
        Manager.Ins.audioManager.PlayUIClip();

        gameObject.SetActive(false);

        winStar.gameObject.SetActive(false);

        if (CancelCallback != null)
        {
            CancelCallback();
        }


    }
}
