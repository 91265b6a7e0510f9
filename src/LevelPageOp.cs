/*
 * Shows and hides a control by scaling: it pops in with an OutBack ease after an optional delay
 * and shrinks away on Hide.
 */
using UnityEngine;
using DG.Tweening;

public class LevelPageOp : MonoBehaviour {

    public void Show(float time = 0) {

        transform.DOKill(true);

        gameObject.SetActive(true);

        transform.localScale = Vector3.zero;

        Invoke("Delay", time);

    }

    public void Delay() {
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    public void Hide() {
        // A pending Delay would scale the control back up.
        CancelInvoke("Delay");
        transform.DOKill(true);

        transform.DOScale(Vector3.zero, 0.5f);
    }

}
