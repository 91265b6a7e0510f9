/*
 * Shows a feedback panel that pops in with a scale tween, posts the typed text to a server, and
 * shows a tips dialog once a reply with a body arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AboutPanel : MonoBehaviour {
    public InputField inputFile;

    public void Show (float time = 0) {
        inputFile.text = "";
        // Completing any running tween first stops it from overriding the reset to zero scale.
        transform.DOKill (true);
        gameObject.SetActive (true);
        transform.localScale = Vector3.zero;
        // The panel stays at zero scale until Delay runs after the given seconds.
        Invoke ("Delay", time);
    }

    public void Delay () {
        transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack);
    }

    public void Hide () {
        gameObject.SetActive (false);
    }

    public void Submit () {
        var request = new BestHTTP.HTTPRequest (new System.Uri ("http://203.0.113.10:8042/JianYi.php"), BestHTTP.HTTPMethods.Post, Callback);
        request.AddField ("Content", inputFile.text);
        request.Send ();
    }

    public void Callback (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) {
        // A null response or an empty body shows nothing.
        if (response != null && !string.IsNullOrEmpty (response.DataAsText)) {
            Manager.Ins.tips.Show ("提示", "提交成功,感谢您的宝贵意见！", "确定", "取消", null, null, false);
        }
    }
}
