// Stand-in for NGUI's UISpriteAnimation: while enabled, frameIndex advances one frame per Update once 1/framerate
// seconds have passed. `frames` stands in for the atlas frame count: 0 means no end (the callers reset
// frameIndex themselves); otherwise a looping animation wraps to 0 and a non-looping one stays on its last frame.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framerate = 30;
    public bool loop = true;
    public int frames;

    public int frameIndex { get; set; }

    float _delta;

    void Update()
    {
        if (framerate <= 0) return;
        _delta += Time.deltaTime;
        float rate = 1f / framerate;
        if (_delta < rate) return;
        _delta -= rate;
        if (frames <= 0 || frameIndex + 1 < frames) frameIndex++;
        else if (loop) frameIndex = 0;
    }
}
