// Stand-in for NGUI's tweeners (UITweener, TweenPosition, TweenScale, TweenAlpha), run in real time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    [SerializeField] float factor;
    [SerializeField] bool forward = true;

    public void PlayForward()
    {
        forward = true;
        enabled = true;
    }

    public void PlayReverse()
    {
        forward = false;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        Apply(factor);
    }

    /// <summary>
    /// No delay, looping or onFinished callbacks here, unlike NGUI; the tween just stops at its
    /// end.
    /// </summary>
    protected void Update()
    {
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        factor = Mathf.Clamp(factor + (forward ? step : -step), 0f, 1f);
        Apply(factor);
        if (factor == (forward ? 1f : 0f))
            enabled = false;
    }

    protected abstract void Apply(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float f)
    {
        transform.localPosition = from + (to - from) * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Apply(float f)
    {
        transform.localScale = from + (to - from) * f;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Apply(float f)
    {
        // Only a UIWidget on this object fades; NGUI also finds other targets.
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = from + (to - from) * f;
    }
}
