// Stand-in for the Easy Save 2 plug-in: each key is a file under Application.persistentDataPath holding the
// saved value, so a save outlives the run.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2
{
    static string PathOf(string key) { return Path.Combine(Application.persistentDataPath, key); }

    public static bool Exists(string key) { return File.Exists(PathOf(key)); }

    public static void Save<T>(T value, string key)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(key), Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    public static T Load<T>(string key)
    {
        return (T)Convert.ChangeType(File.ReadAllText(PathOf(key)), typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Delete(string key) { File.Delete(PathOf(key)); }

    /// <summary>The saved keys in the folder at path ("" is the save folder itself).</summary>
    public static string[] GetFiles(string path)
    {
        string dir = PathOf(path);
        if (!Directory.Exists(dir)) return new string[0];
        string[] files = Directory.GetFiles(dir);
        for (int i = 0; i < files.Length; i++) files[i] = Path.Combine(path, Path.GetFileName(files[i]));
        return files;
    }
}
