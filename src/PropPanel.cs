/*
 * Scales a panel in from zero after a delay, and on Hide scales it out and then deactivates it.
 */
using DG.Tweening;
using UnityEngine;

public class PropPanel : MonoBehaviour
{
    public void Show(float time = 0)
    {
        // Completing a running hide here fires its deactivation before the next line reactivates
        // the panel.
        transform.DOKill(true);
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        Invoke("Delay", time);
    }

    public void Delay()
    {
        transform.DOScale(Vector3.one, 0.5f);
    }

    public void Hide()
    {
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.5f).onComplete = () =>
        {
            gameObject.SetActive(false);
        };
    }
}
