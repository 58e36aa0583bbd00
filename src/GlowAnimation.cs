using UnityEngine;

/// <summary>
/// Makes its widget glow, pulsing its alpha once a second while playing; hidden when stopped.
/// </summary>
public class GlowAnimation : MonoBehaviour
{
    private bool playing;
    private float time;

    public void Play()
    {
        playing = true;
        time = 0f;
    }

    public void Stop()
    {
        playing = false;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = 0f;
    }

    void Update()
    {
        if (!playing)
            return;
        time += RealTime.deltaTime;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = 0.5f + 0.5f * Mathf.Sin(time * 2f * Mathf.PI);
    }
}
