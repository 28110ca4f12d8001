// Stand-in for NGUI's tweens: UITweener runs from its start (factor 0) to its end (factor 1) over `duration`
// seconds while enabled, then runs onFinished; TweenAlpha fades the UIRect beside it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float _factor;

    public void ResetToBeginning()
    {
        _factor = 0f;
        Sample(_factor);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        _factor += duration > 0f ? Time.deltaTime / duration : 1f;
        if (_factor >= 1f || _factor <= 0f)
        {
            _factor = Mathf.Clamp01(_factor);
            Sample(_factor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(_factor);
    }

    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = from + (to - from) * factor;
    }
}
