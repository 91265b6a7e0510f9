/*
 * Animates a play button: Show waits time seconds, then PlayAnimation bounces it from zero to full
 * size and starts a wobble. PlayBtnLoopAnimation rotates it about z with alternating sign, each
 * 0.1-second step calling the next with the angle one degree smaller. At one degree or less it
 * stops, and PlayBtnWait pauses before a new wobble of 6 to 19 degrees. Releasing the button moves
 * on to the difficulty screen only when the player is logged in.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayBtn : MonoBehaviour
{
    public UIManager uiManager;
    public void PlayAnimation()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 1.5f).SetEase(Ease.OutBounce).onComplete = () =>
        {
            PlayBtnLoopAnimation(1, UnityEngine.Random.Range(6, 20));
        };
    }

    public void PlayBtnLoopAnimation(int time = 1, int value = 0)
    {
        transform.localScale = Vector3.one;
        // E.g. value 3 at time 1 rotates to -3; time 2 with value 2 rotates to +2; value 1 then
        // ends the wobble.
        if (Mathf.Abs(value) <= 1)
        {
            transform.DOKill(true);
            StartCoroutine("PlayBtnWait");

            return;
        }
        if (time % 2 == 0)
        {
            value = Mathf.Abs(value);
        }
        else
        {
            value = -Mathf.Abs(value);
        }
        transform.DOKill(true);
        transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 0, value)), 0.1f).onComplete = () =>
        {
            PlayBtnLoopAnimation(++time, Mathf.Abs(value) - 1);
        };

    }

    private IEnumerator PlayBtnWait()
    {
        // Random.Range with int arguments excludes the maximum, so the wait is 1 to 4 whole
        // seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
        PlayBtnLoopAnimation(1, UnityEngine.Random.Range(6, 20));
    }


    public void OnGamePlayBtnClickDown()
    {
        transform.DOKill(true);
        transform.DOScale(Vector3.one * 1.3f, 0.1f);

    }
    public void OnGamePlayBtnClickUp()
    {
        if (Manager.Ins.isLogined)
        {
            uiManager.LoginToDifficult();
        }
    }

    public void Show(float time = 0)
    {
        gameObject.SetActive(true);
        Invoke("PlayAnimation", time);
    }

    /// <summary>
    /// The wait coroutine must be stopped, and the running tweens killed without completing them, or
    /// the wobble restarts after the button is hidden (a completed step's callback starts the next).
    /// </summary>
    public void Hide()
    {
        this.StopCoroutine("PlayBtnWait");

        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.5f);
    }
}
