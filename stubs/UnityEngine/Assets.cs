// Stand-ins for the Unity engine's assets and renderers: Resources.Load reads the Resources/ folder beside
// the game's assembly (text files become TextAssets; art types come back as blank objects where a
// placeholder file exists, null where none does); materials, shaders, animations and text meshes keep
// what is set on them and draw nothing; audio sources say on stderr what they play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity, which calls Awake and OnEnable on the new instance, this stub only
        /// constructs it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Shader : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        /// <summary>The Resources folder; by default the one beside the game's assembly.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null) return null;
            string name = Path.GetFileName(path);
            // An untyped load gives a TextAsset even for art, where Unity returns the asset's own
            // type.
            if (type == typeof(Object) || type == typeof(TextAsset))
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) return f;
            return null;
        }

        /// <summary>
        /// Frees nothing and is done at once; Unity unloads unused assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Texture mainTexture;
        public void SetColor(string property, Color value) { properties[property] = value; }
        public void SetTexture(string property, Texture value) { properties[property] = value; }
    }

    public class Renderer : Component
    {
        Material materialField;
        public bool isVisible = true;
        public Material material { get { return materialField ?? (materialField = new Material()); } set { materialField = value; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any camera found, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
        public Vector3 center;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode;
        public bool playAutomatically = true;

        public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, clip = clip }); }
        public AnimationClip GetClip(string name)
        {
            foreach (AnimationState state in states) if (state.name == name) return state.clip;
            return null;
        }
        /// <summary>
        /// Both report success and play nothing, where Unity returns false when no clip can be
        /// played.
        /// </summary>
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void Stop() { }
        public void Rewind() { }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }

    public class Animator : Behaviour { }
}

namespace UnityEngine
{
    /// <summary>Plays nothing: says on stderr which clip starts and stops playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;

        public void Play()
        {
            playing = true;
            Console.Error.WriteLine("Audio: play " + (clip != null ? clip.name : "(no clip)"));
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            Console.Error.WriteLine("Audio: stop " + (clip != null ? clip.name : "(no clip)"));
        }
    }
}
