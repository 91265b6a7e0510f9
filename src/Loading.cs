/*
 * Shows the loading object above its siblings by moving it last in the hierarchy; Hide switches it
 * off.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    public void Show() {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

}
