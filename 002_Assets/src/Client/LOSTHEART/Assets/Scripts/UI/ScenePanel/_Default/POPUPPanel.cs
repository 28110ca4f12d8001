/*
 * Holds a popup GameObject: setActive switches its active state, and Initialize has no body.
 */
using UnityEngine;

public class POPUPPanel : MonoBehaviour
{
    public void Initialize()
    {

    }

    private void setActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
