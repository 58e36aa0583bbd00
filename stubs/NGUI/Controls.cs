// Stand-in for the NGUI user-interface plug-in: controls. A toggle keeps its group to one switched on and
// calls its handlers when its value changes; UIEventListener and UIButtonMessage pass the OnClick and
// OnPress messages of a tap on to their handlers.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    MonoBehaviour target;
    string methodName;

    public EventDelegate(Callback callback) { this.callback = callback; }

    /// <summary>Calls methodName on target (a copy made by Instantiate calls it on the copied target).</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.callback != null) d.callback();
            else if (d.target != null) d.target.SendMessage(d.methodName, null, SendMessageOptions.RequireReceiver);
        }
    }
}

public class UIToggle : MonoBehaviour
{
    public int group;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>Switched on, calling its handlers, when the toggle starts; a value set before then sets it.</summary>
    public bool startsActive;
    bool current;
    bool started;

    void Start()
    {
        started = true;
        if (startsActive) Set(true);
    }

    public bool value
    {
        get { return started ? current : startsActive; }
        set { Set(value); }
    }

    public void Set(bool state)
    {
        if (started && current == state) return;
        if (state && group != 0)
            foreach (Object o in FindObjectsOfType(typeof(UIToggle)))
            {
                UIToggle other = (UIToggle)o;
                if (other != this && other.group == group && other.value) other.Set(false);
            }
        if (!started)
        {
            startsActive = state;
            return;
        }
        current = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        EventDelegate.Execute(onChange);
    }

    void OnClick()
    {
        if (group == 0 || !value) Set(!value);
    }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public Color defaultColor = Color.white;
}

public class UIImageButton : MonoBehaviour
{
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (enabled && !string.IsNullOrEmpty(functionName))
            (target ?? gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public string value = "";
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    /// <summary>The typed text is entered: the submit handlers are called.</summary>
    public void Submit() { EventDelegate.Execute(onSubmit); }
}
