// Stand-in for the iTween animation plug-in: MoveTo and ScaleTo move or scale a transform over "time" (or at
// "speed") and then send "oncomplete" to "oncompletetarget" with "oncompleteparams".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad }

    Vector3 from, to;
    bool scaling, unscaled;
    float duration, elapsed;
    Hashtable args;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 to = args.Contains("position") ? (Vector3)args["position"] : target.transform.position;
        Start(target, args, false, Axes(args, to));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 to = args.Contains("scale") ? (Vector3)args["scale"] : target.transform.localScale;
        Start(target, args, true, Axes(args, to));
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    static Vector3 Axes(Hashtable args, Vector3 v)
    {
        if (args.Contains("x")) v.x = System.Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = System.Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = System.Convert.ToSingle(args["z"]);
        return v;
    }

    static void Start(GameObject target, Hashtable args, bool scaling, Vector3 to)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.scaling = scaling;
        tween.from = scaling ? target.transform.localScale : target.transform.position;
        tween.to = to;
        tween.unscaled = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        if (args.Contains("time")) tween.duration = System.Convert.ToSingle(args["time"]);
        else if (args.Contains("speed")) tween.duration = Vector3.Distance(tween.from, tween.to) / System.Convert.ToSingle(args["speed"]);
    }

    void Update()
    {
        elapsed += unscaled ? Time.FrameLength : Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        // Always a straight linear blend here: the "easetype" argument is ignored, unlike iTween,
        // which eases by it.
        Vector3 v = Vector3.Lerp(from, to, t);
        if (scaling) transform.localScale = v; else transform.position = v;
        if (t < 1f) return;
        Destroy(this);
        if (args.Contains("oncomplete"))
        {
            GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }
}
