/*
 * Shows a spinning indicator: Initialize makes the circle sprite visible, and while this object is
 * active Update turns it 10 degrees about the Z axis each frame, so the speed follows the frame
 * rate.
 */
using UnityEngine;

/// <summary>
/// Server loading.
/// </summary>
public class ServerLoading : MonoBehaviour
{
    // ---- Fiedls ----
    public UISprite _spriteCircle;

    // ---- Method ----
    // ---- Mono ----
    public void Initialize()
    {
        reset();
    }

    void Update()
    {
        if (this.gameObject.activeSelf && null != this._spriteCircle)
        {
            this._spriteCircle.transform.Rotate(Vector3.forward, 10f);
        }
    }

    // ---- Internal ----
    private void reset()
    {
        if(null != this._spriteCircle)
        {
            this._spriteCircle.gameObject.SetActive(true);
        }
    }
}
