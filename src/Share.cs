/*
 * Pops a share panel in with an overshooting ease after an optional delay, and shrinks it to zero
 * on Hide while leaving it active.
 */
using DG.Tweening;
using UnityEngine;

public class Share : MonoBehaviour
{
    public void Show(float time = 0)
    {
        transform.DOKill(true);
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        Invoke("Delay", time);
    }

    public void Delay()
    {
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        // A pending Delay would scale the panel back up.
        CancelInvoke("Delay");
        // Completing rather than only killing snaps any grow tween to full size before the shrink
        // starts.
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.5f);
    }
}
