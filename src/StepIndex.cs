/*
 * Shows the step count with a scale pop, using its Text as the only store of the count. AddStep
 * parses the text, adds one and shows it again, and GetStep parses it for the star rating.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StepIndex : MonoBehaviour
{
    public void Show(string stepIndex,float time=0)
    {
        // Passing true completes any running scale tween, so a rapid second Show starts from a
        // settled state.
        transform.DOKill(true);

        GetComponent<Text>().text = stepIndex;

        gameObject.SetActive(true);

        transform.parent.gameObject.SetActive(true);

        transform.localScale = Vector3.one * 3;
        // The text appears at three times its size and shrinks to normal in Delay after time
        // seconds.
        Invoke("Delay", time);
    }

    public void Delay()
    {
        transform.DOScale(Vector3.one, 1).SetEase(Ease.OutExpo);
    }

    public void Hide()
    {
        transform.DOKill(true);
        transform.parent.gameObject.SetActive(false);
    }


   public void AddStep()
    {
        // The text must hold an integer; LevelPageToPlay seeds it with "0".
        int tmpStep = int.Parse(GetComponent<Text>().text) + 1;
        Show(tmpStep.ToString());
    }
    public int GetStep()
    {
        return int.Parse(GetComponent<Text>().text);
    }


}
