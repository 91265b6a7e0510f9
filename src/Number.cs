/*
 * Shows a page-number label that appears at four times its size and, after time seconds, eases
 * down to normal size; Hide shrinks it to zero but leaves it active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Number : MonoBehaviour
{
    public void Show(float time = 0, int number = 0)
    {
        // Completing earlier tweens first keeps a running shrink from fighting the new scale.
        transform.DOKill(true);
        GetComponent<Text>().text = "第 " + number + " 页";
        gameObject.SetActive(true);
        transform.localScale = Vector3.one * 4;
        Invoke("Delay", time);
    }

    public void Delay()
    {
        transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutExpo);
    }

    public void Hide()
    {
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.5f);
    }
}
