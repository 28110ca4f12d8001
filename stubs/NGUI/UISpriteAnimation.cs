// Stand-in for NGUI's UISpriteAnimation: while enabled, frameIndex advances one frame per Update once 1/framerate
// seconds have passed, with no end (the callers reset frameIndex themselves).
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framerate = 30;

    public int frameIndex { get; set; }

    float _delta;

    void Update()
    {
        if (framerate <= 0) return;
        _delta += Time.deltaTime;
        float rate = 1f / framerate;
        if (_delta < rate) return;
        _delta -= rate;
        frameIndex++;
    }
}
