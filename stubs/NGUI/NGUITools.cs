// Stand-in for the NGUI user-interface plug-in: NGUITools helpers, RealTime (unscaled frame time) and
// Localization, which returns the loaded language's text for a key, or the key itself where none is loaded;
// UILocalize, which puts a key's text on its label.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    public static void DestroyImmediate(Object obj) { Object.DestroyImmediate(obj); }
}

public static class RealTime
{
    public static float deltaTime { get { return Time.FrameLength; } }
}

public class Localization
{
    static Localization current;
    readonly Dictionary<string, string> texts = new Dictionary<string, string>();
    string language;

    public static Localization instance { get { return current ?? (current = new Localization()); } }

    public static string Localize(string key) { return instance.Get(key); }

    /// <summary>Setting it loads Resources/Localization/&lt;language&gt; ("KEY = text" lines) where there is one.</summary>
    public string currentLanguage
    {
        get { return language; }
        set
        {
            language = value;
            texts.Clear();
            TextAsset asset = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;
            if (asset != null)
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                }
            foreach (Object o in Object.FindObjectsOfType(typeof(UILocalize))) ((UILocalize)o).Apply();
        }
    }

    public string Get(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }
}

/// <summary>Gives its label the text of its key, when enabled and when the language changes.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    void OnEnable() { Apply(); }

    internal void Apply()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Localization.Localize(key);
    }
}
