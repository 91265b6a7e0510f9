/*
 * On start, shrinks the object to zero and drops it two units below its local position, then
 * tweens it back up to unit scale.
 */
using DG.Tweening;

using UnityEngine;

public class StageModel : MonoBehaviour{

    protected Vector3 OriPos;

    protected Sequence sequence;
    // Start is called before the first frame update
    void Start()
    {
        OriPos = transform.localPosition;
        transform.localPosition -= Vector3.up*2;
        transform.localScale = Vector3.zero;

        sequence = DOTween.Sequence();
        // Both tweens insert at time zero, so move and scale run together for half a second.
        sequence.Insert(0, transform.DOLocalMove(OriPos,.5f));
        sequence.Insert(0, transform.DOScale(Vector3.one, .5f));
    }
}
