/*
 * Shows a level label that starts at three times its size and shrinks to normal with an expo ease
 * after an optional delay. The label's parent is switched on with it, and Hide switches only that
 * parent off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelIndex : MonoBehaviour {

    public void Show(string level, float time = 0, int number = 0) {

        transform.DOKill(true);

        GetComponent<Text>().text = level;
        gameObject.SetActive(true);
        transform.parent.gameObject.SetActive(true);
        
        transform.localScale = Vector3.one * 3;

        Invoke("Delay", time);

    }

    public void Delay() {
        transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutExpo);    
    }

    public void Hide() {
        transform.DOKill(true);
        transform.parent.gameObject.SetActive(false);

    }

}
