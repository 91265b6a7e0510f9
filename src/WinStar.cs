/*
 * Plays the one-to-three star reveal in the win dialog. Show shrinks all stars to zero and kills
 * the sequences of stars above the count. It then gives each earned star its own sequence, which
 * scales it in after a staggered delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WinStar : MonoBehaviour
{
    public Transform star1;
    public Transform star2;
    public Transform star3;

    protected Vector3 OriPos_Star1;
    protected Vector3 OriPos_Star2;
    protected Vector3 OriPos_Star3;

    protected Sequence sequenceStar1;
    protected Sequence sequenceStar2;
    protected Sequence sequenceStar3;

    private void Start()
    {
        // These cached local positions are recorded once, when the object first starts.
        OriPos_Star1 = star1.localPosition;
        OriPos_Star2 = star2.localPosition;
        OriPos_Star3 = star3.localPosition;
    }


    public void Show(int starNum)
    {
        gameObject.SetActive(true);

        star1.localScale = Vector3.zero;
        star2.localScale = Vector3.zero;
        star3.localScale = Vector3.zero;
        
        // Sequences of stars this count leaves out are killed too, or they would scale them up.
        if (starNum < 2 && sequenceStar2 != null)
        {
            sequenceStar2.Kill();
        }
        if (starNum < 3 && sequenceStar3 != null)
        {
            sequenceStar3.Kill();
        }

        // Zero stars deactivates all three. With one or two stars, the unearned stars stay active
        // but at zero scale.
        if (starNum==0)
        {
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);

        }

        if(starNum>=1)
        {

            if (sequenceStar1 != null)
            {
                sequenceStar1.Kill();
            }

            // Each earned star gets a fresh sequence after its old one is killed, so a repeated
            // Show restarts the reveal. The inserts at 0.5, 0.7 and 0.9 seconds make the stars pop
            // in one after another with an elastic overshoot.
            sequenceStar1 = DOTween.Sequence();

            star1.gameObject.SetActive(true);

            star1.localScale = Vector3.zero;

            sequenceStar1.Insert(0.5f, star1.DOScale(Vector3.one * 1, 0.5f).SetEase(Ease.OutElastic));


        }

        if(starNum >= 2)
        {

            if (sequenceStar2 != null)
            {
                sequenceStar2.Kill();
            }

            sequenceStar2 = DOTween.Sequence();

            star2.gameObject.SetActive(true);

            star2.localScale = Vector3.zero;

            sequenceStar2.Insert(0.7f, star2.DOScale(Vector3.one * 1, 0.5f).SetEase(Ease.OutElastic));


        }
       

        if(starNum>=3)
        {

            if (sequenceStar3 != null)
            {
                sequenceStar3.Kill();
            }

            sequenceStar3 = DOTween.Sequence();


            star3.gameObject.SetActive(true);

            star3.localScale = Vector3.zero;

            sequenceStar3.Insert(0.9f, star3.DOScale(Vector3.one * 1, 0.5f).SetEase(Ease.OutElastic));

        }


       

    }
}
