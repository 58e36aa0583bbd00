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

    /// <summary>
    /// Fills the null public fields of the game's components under root, as a saved scene would: a
    /// component field takes the scene's component of that type, else a new child named after the field
    /// carrying one (filled the same way); a GameObject field a new child named after the field.
    /// </summary>
    public static void Fill(GameObject root)
    {
        Queue<Component> pending = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
        while (pending.Count > 0)
        {
            Component c = pending.Dequeue();
            if (c.GetType().Assembly != typeof(GameDataManager).Assembly) continue;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object && !(UnityEngine.Object)f.GetValue(c))) continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, Child(c.gameObject, f.Name));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(Transform))
                {
                    Component existing = Existing(root, f.FieldType);
                    if (existing == null)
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
