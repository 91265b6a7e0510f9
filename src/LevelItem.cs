/*
 * Cell for one level in the level grid. It stores that level's progress, shows its number and up
 * to three stars when unlocked, and pops in or out by scaling.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelItem : MonoBehaviour {

    public Text levelNumber;

    public Transform levelLock;

    public Transform star1;

    public Transform star2;

    public Transform star3;

    public PassLevelData passLevelData;

    public void Init(float time) {

        // Starts at zero scale, so ShowDelay's tween grows the cell in after the given delay.
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);

        Invoke("ShowDelay", time);

    }

    public void SetPassData(PassLevelData levelData,bool unlock = true) {

        passLevelData = levelData;

        // When unlock is false, only the data is stored; number, lock and stars keep whatever
        // state they already had.
        if (unlock) {

            levelNumber.gameObject.SetActive(true);

            levelNumber.text = levelData.LevelIndex.ToString();

            levelLock.gameObject.SetActive(false);

            // Each count switches the stars above it off, so a reused item keeps no stars from
            // earlier data.
            if (levelData.StarNum == 0) {
                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
            }
            if (levelData.StarNum == 1) {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
            }
            if (levelData.StarNum == 2) {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(false);
            }
            if (levelData.StarNum == 3) {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
            }

        }
       

       
    }
    protected void ShowDelay() {

        transform.DOScale(Vector3.one, 0.3f);
    }

    public void Hide(float time = 0) {

        Invoke("HideDelay", time);

    }

    public void HideDelay() {

        // The cell is only shrunk to zero and stays active, so a later Init can scale the same
        // object back in.
        transform.DOScale(Vector3.zero, 0.3f).onComplete = delegate () {
        }; 


    }

}
