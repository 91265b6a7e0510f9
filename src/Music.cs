/*
 * Background-music on/off panel. The BGM PlayerPrefs value chooses which button is visible and
 * whether AudioManager plays, and Show and Hide pop the panel in and out with a scale tween.
 */
using DG.Tweening;
using UnityEngine;

public class Music : MonoBehaviour
{
    public Transform openBtn;
    public Transform closeBtn;

    public AudioManager audioManager;
    //显示
    public void Show(float time = 0f)
    {
        // DOKill(true) completes any running tween first; the panel starts at zero scale, and
        // Delay grows it after time seconds with an OutBack overshoot.
        transform.DOKill(true);
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        Invoke("Delay", time);
    }

    public void Delay()
    {
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    //隐藏
    public void Hide()
    {
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.5f);
    }

    // Start is called before the first frame update
    void Start()
    {
        var bgm = PlayerPrefs.GetString("BGM");

        // An unset value counts as On and is saved as On; a value other than On or Off leaves both
        // buttons as they are.
        if (string.IsNullOrEmpty(bgm) || bgm == "On")
        {
            closeBtn.gameObject.SetActive(true);
            openBtn.gameObject.SetActive(false);
            PlayerPrefs.SetString("BGM", "On");
            audioManager.PlayBGM();
        }
        else if (bgm == "Off")
        {
            closeBtn.gameObject.SetActive(false);
            openBtn.gameObject.SetActive(true);
        }
    }


    public void OpenBGM()
    {
        closeBtn.gameObject.SetActive(true);
        openBtn.gameObject.SetActive(false);
        PlayerPrefs.SetString("BGM", "On");

        audioManager.PlayBGM();
    }

    public void CloseBGM()
    {
        closeBtn.gameObject.SetActive(false);
        openBtn.gameObject.SetActive(true);
        PlayerPrefs.SetString("BGM", "Off");
        audioManager.Stop();
    }

}
