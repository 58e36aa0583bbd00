// The scenes a saved Unity scene would hold: one builder per scene name, creating its objects and
// components and filling their inspector fields (Fill).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Blank", Blank);
        Engine.RegisterScene("OutTour", OutTour);
        Engine.RegisterScene("Tour", Tour);
        Engine.RegisterScene("TourMap", TourMap);
        Engine.RegisterScene("Gameplay", Gameplay);
        Engine.RegisterScene("Podium", Podium);
    }

    static void Loading()
    {
        GameObject root = Root("Loading");
        root.AddComponent<LoadingController>();
        Fill(root);
        root.SetActive(true);
    }

    static void Blank()
    {
        GameObject root = Root("Blank");
        root.AddComponent<SceneRedirector>();
        root.SetActive(true);
    }

    /// <summary>A scene's root, inactive while it is built, so that Awake runs once fields are filled.</summary>
    static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>A prefab: kept out of the scene (never active itself); Instantiate makes live copies.</summary>
    public static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.isPrefab = true;
        return go;
    }

    public static UILabel Label(GameObject parent, string name, string text = "")
    {
        UILabel label = Add<UILabel>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>A button whose tap (click Name) sends function to target, as NGUI's UIButtonMessage.</summary>
    public static GameObject Button(GameObject parent, string name, GameObject target, string function)
    {
        GameObject button = Child(parent, name);
        OnTap(button, target, function);
        return button;
    }

    /// <summary>Makes an existing object a button: its tap (click Name) sends function to target.</summary>
    public static void OnTap(GameObject go, GameObject target, string function)
    {
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = function;
    }

    /// <summary>Marks cover as drawn over everything under over, except open (see Cover).</summary>
    public static Cover Covering(GameObject cover, GameObject over, params GameObject[] open)
    {
        Cover c = cover.AddComponent<Cover>();
        c.Over.Add(over);
        c.Open.AddRange(open);
        return c;
    }

    /// <summary>A toggle that calls method on target when its value changes (its tap turns it on).</summary>
    public static UIToggle Toggle(GameObject parent, string name, bool startsActive, int group, MonoBehaviour target, string method)
    {
        UIToggle toggle = Add<UIToggle>(parent, name);
        toggle.group = group;
        toggle.startsActive = startsActive;
        toggle.activeSprite = Add<UISprite>(toggle.gameObject, "Active");
        if (target != null) toggle.onChange.Add(new EventDelegate(target, method));
        return toggle;
    }

    /// <summary>
    /// Fills the null public fields of the game's components under root, as a saved scene would: a
    /// field of one of the game's component types takes the scene's component of that type, else (in a
    /// scene, not in a prefab) a new child named after the field carrying one, filled the same way; a
    /// GameObject, Transform or plug-in component field a new child named after the field; a list or
    /// array is empty, as Unity's serialization leaves it. Fields
    /// named in leaveNull ("Type.Field") stay null.
    /// </summary>
    public static void Fill(GameObject root, bool isPrefab = false, params string[] leaveNull)
    {
        Queue<Component> pending = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
        while (pending.Count > 0)
        {
            Component c = pending.Dequeue();
            if (c.GetType().Assembly != typeof(GameDataManager).Assembly) continue;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = f.GetValue(c);
                if (value != null && !(value is UnityEngine.Object && !(UnityEngine.Object)value)) continue;
                if (Array.IndexOf(leaveNull, f.DeclaringType.Name + "." + f.Name) >= 0) continue;
                if (f.FieldType.IsArray && value == null)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && value == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                else if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, Child(c.gameObject, f.Name));
                else if (f.FieldType == typeof(Transform))
                    f.SetValue(c, Child(c.gameObject, f.Name).transform);
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    bool own = f.FieldType.Assembly == typeof(GameDataManager).Assembly;
                    Component existing = own ? Existing(root, f.FieldType) : null;
                    if (existing == null && (!own || !isPrefab))
                    {
                        existing = Child(c.gameObject, f.Name).AddComponent(f.FieldType);
                        pending.Enqueue(existing);
                    }
                    f.SetValue(c, existing);
                }
            }
        }
    }

    static Component Existing(GameObject root, Type type)
    {
        foreach (Component c in root.GetComponentsInChildren<Component>(true))
            if (c.GetType() == type) return c;
        return null;
    }
}
