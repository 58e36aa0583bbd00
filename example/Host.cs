// The host's commands: what a player does on the device, typed. Each command runs one frame after it acts
// (run N runs N frames).
//   run N                 run N frames (1/30 s each)
//   call Type.Method [a]  a button or toggle wired in the scene: calls that public method on the active
//                         component of that type; a GameObject parameter takes the active object named a
//   click Name            tap the active object of that name (OnClick); "text/Name" names the object Name
//                         beside a label reading text; a tap on a covered object lands on its cover
//   press Name            press and release it (OnPress true, then false)
//   type Name text        type text into the active input field of that name and enter it
//   key Escape            the back key
//   show                  each label on screen as "path: text", then the objects a tap reaches
//   scene                 the loaded scene's name
//   quit                  end
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
    /// <summary>Starts afresh: destroys everything, registers the scenes and loads Loading.</summary>
    public static void Boot()
    {
        // The scripts read and write numbers and day names in the invariant culture, whatever the
        // machine's language, which reaches the game as Application.systemLanguage.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Engine.Reset();
        Scenes.Register();
        Application.LoadLevel("Loading");
        Run(1);
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
    }

    public static string Execute(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        if ((parts[0] == "call" || parts[0] == "click" || parts[0] == "press" || parts[0] == "type") && !TouchOn())
        {
            Run(1);
            return "(touch is off: the screen is fading)";
        }
        switch (parts[0])
        {
            case "run": Run(int.Parse(arg)); return "";
            case "call": Call(arg); break;
            case "click": Tapped(arg).SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); break;
            case "press":
                GameObject pressed = Tapped(arg);
                pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                break;
            case "key": Input.Tap((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
            case "type":
                string[] typed = arg.Split(new[] { ' ' }, 2);
                UIInput input = Find(typed[0]).GetComponent<UIInput>();
                input.value = typed.Length > 1 ? typed[1] : "";
                input.Submit();
                break;
            case "show": return Show();
            case "scene": return Application.loadedLevelName;
            case "quit": Application.Quit(); return "";
            default: throw new ArgumentException("unknown command " + parts[0]);
        }
        Run(1);
        return "";
    }

    /// <summary>NGUI's camera takes no taps while the game has switched touch off.</summary>
    static bool TouchOn()
    {
        UICamera camera = UnityEngine.Object.FindObjectOfType<UICamera>();
        return camera == null || camera.useTouch;
    }

    /// <summary>What a tap on that object lands on: the object, or a cover drawn over it.</summary>
    static GameObject Tapped(string name)
    {
        return Cover.Hit(Find(name));
    }

    /// <summary>
    /// The active object of that name (or "a/b" path), else what shows that text: the first object
    /// with a collider at or above an active label reading it (where a tap on the text lands); "text/Name"
    /// is the object of that name under the nearest ancestor of a label reading text that holds one.
    /// </summary>
    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        int slash = name.LastIndexOf('/');
        string text = slash < 0 ? name : name.Substring(0, slash);
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
        {
            if (((UILabel)o).text != text) continue;
            for (Transform t = ((UILabel)o).transform; t != null; t = t.parent)
            {
                if (slash < 0 && t.GetComponent<BoxCollider>() != null) return t.gameObject;
                Transform child = slash < 0 ? null : Descendant(t, name.Substring(slash + 1));
                if (child != null) return child.gameObject;
            }
        }
        throw new ArgumentException("no active object named " + name);
    }

    static Transform Descendant(Transform t, string name)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            if (child.name == name) return child;
            Transform found = Descendant(child, name);
            if (found != null) return found;
        }
        return null;
    }

    static void Call(string arg)
    {
        string[] parts = arg.Split(new[] { ' ' }, 2);
        int dot = parts[0].LastIndexOf('.');
        string typeName = parts[0].Substring(0, dot), methodName = parts[0].Substring(dot + 1);
        Type type = typeof(GameDataManager).Assembly.GetType(typeName) ?? typeof(UILabel).Assembly.GetType(typeName);
        if (type == null) throw new ArgumentException("no type " + typeName);
        UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type);
        if (target == null) throw new ArgumentException("no active " + typeName);
        MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
        if (method == null) throw new ArgumentException("no method " + methodName);
        ParameterInfo[] ps = method.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            string value = parts.Length > 1 ? parts[1] : null;
            if (ps[i].ParameterType == typeof(GameObject)) values[i] = value == null ? null : Find(value);
            else if (value == null) values[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            else if (ps[i].ParameterType.IsEnum) values[i] = Enum.Parse(ps[i].ParameterType, value);
            else values[i] = Convert.ChangeType(value, ps[i].ParameterType);
        }
        try { method.Invoke(target, values); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    /// <summary>
    /// The screen: each active, visible label as "path: text", then a line naming the objects a tap
    /// reaches (those with an OnClick or OnPress handler, on screen and not covered).
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
        {
            UILabel label = (UILabel)o;
            if (!label.enabled || string.IsNullOrEmpty(label.text) || !Visible(label.transform)) continue;
            sb.AppendLine(Path(label.transform) + ": " + label.text.Replace("\n", " / "));
        }
        List<string> buttons = new List<string>();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            MonoBehaviour b = (MonoBehaviour)o;
            if (!b.enabled || buttons.Contains(b.name) || !Visible(b.transform) || Cover.Hit(b.gameObject) != b.gameObject) continue;
            if (b.GetType().GetMethod("OnClick", Flags) != null || b.GetType().GetMethod("OnPress", Flags) != null) buttons.Add(b.name);
        }
        if (buttons.Count > 0) sb.AppendLine("buttons: " + string.Join(", ", buttons));
        return sb.ToString().TrimEnd();
    }

    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Shown: not faded out, and on the screen (UI positions inside the UIRoot's height and width).</summary>
    static bool Visible(Transform t)
    {
        if (Alpha(t) < 0.01f) return false;
        Vector3 p = Vector3.zero;
        for (; t != null && t.GetComponent<UIRoot>() == null; t = t.parent) p += t.localPosition;
        if (t == null) return true;
        float half = Mathf.Max(t.GetComponent<UIRoot>().minimumHeight, Screen.height) / 2f;
        return Mathf.Abs(p.y) <= half && Mathf.Abs(p.x) <= half * Screen.width / Screen.height;
    }

    /// <summary>What shows of a widget: its alpha times that of the panels and widgets above it.</summary>
    static float Alpha(Transform t)
    {
        float alpha = 1f;
        for (; t != null; t = t.parent)
            foreach (UIRect rect in t.GetComponents<UIRect>()) alpha *= rect.alpha;
        return alpha;
    }

    public static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
