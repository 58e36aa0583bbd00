// Stand-in for the NGUI user-interface plug-in: tweens move their value from where it is to the target over
// their duration (in unscaled time, after their delay), then call their onFinished handlers.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    public Method method = Method.Linear;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float elapsed;

    /// <summary>Starts tween (its target already set) from where its value is now.</summary>
    protected static T Begin<T>(T tween, float duration) where T : UITweener
    {
        tween.duration = duration;
        tween.delay = 0f;
        tween.elapsed = 0f;
        tween.onFinished.Clear();
        tween.enabled = true;
        tween.Capture();
        if (duration <= 0f) tween.Finish();
        return tween;
    }

    protected abstract void Capture();
    protected abstract void Apply(float factor);

    /// <summary>A tween placed in a scene plays as it starts: one of no duration finishes there.</summary>
    void Start()
    {
        if (duration <= 0f && delay <= 0f) Finish();
    }

    void Update()
    {
        elapsed += RealTime.deltaTime;
        if (elapsed < delay) return;
        // method is ignored: progress is always linear, unlike NGUI, which eases the factor by the
        // chosen method.
        float factor = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
        if (factor >= 1f) Finish(); else Apply(factor);
    }

    void Finish()
    {
        Apply(1f);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}

public class TweenAlpha : UITweener
{
    public float from, to;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        tween.to = alpha;
        return Begin(tween, duration);
    }

    protected override void Capture() { UIRect rect = GetComponent<UIRect>(); from = rect != null ? rect.alpha : 1f; }
    protected override void Apply(float f) { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = Mathf.Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
    public Color from, to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
        tween.to = color;
        return Begin(tween, duration);
    }

    /// <summary>
    /// Only a UIWidget's colour is tweened here; NGUI's TweenColor also drives a renderer's
    /// material or a light.
    /// </summary>
    protected override void Capture() { UIWidget w = GetComponent<UIWidget>(); from = w != null ? w.color : Color.white; }
    protected override void Apply(float f) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = Color.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.to = pos;
        return Begin(tween, duration);
    }

    protected override void Capture() { from = transform.localPosition; }
    protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.to = scale;
        return Begin(tween, duration);
    }

    protected override void Capture() { from = transform.localScale; }
    protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}
