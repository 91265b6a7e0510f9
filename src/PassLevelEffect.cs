/*
 * Activates this object, then hides it again 2.5 seconds later through a delayed Invoke.
 */
using UnityEngine;

public class PassLevelEffect : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        Invoke("Hide", 2.5f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
