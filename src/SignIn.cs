/*
 * Pops a sign-in button in and out in the same way as the other panels, and on click opens
 * QianDaoPanel by growing it from zero with an overshooting ease.
 */
using DG.Tweening;
using UnityEngine;

public class SignIn : MonoBehaviour
{
    public Transform QianDaoPanel;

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
        // A pending Delay would scale the button back up.
        CancelInvoke("Delay");
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.5f);
    }

    public void OnSingInClick()
    {
        // Scale is zeroed and the old tween killed without completing it, so a running tween
        // cannot snap or drag the panel away from zero before the new grow starts.
        QianDaoPanel.localScale = Vector3.zero;
        QianDaoPanel.gameObject.SetActive(true);
        QianDaoPanel.DOKill();

        QianDaoPanel.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
}
