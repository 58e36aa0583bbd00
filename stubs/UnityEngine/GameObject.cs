// Stand-in for the Unity engine's GameObject: a named node with a Transform and components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keepOnLoad;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            if (register) Engine.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField || t.gameObject.isPrefab) return false;
                return true;
            }
        }
        /// <summary>Host-side: a prefab is kept out of the scene; only its clones run.</summary>
        public bool isPrefab;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            List<Behaviour> before = Behaviours(true);
            activeSelfField = value;
            if (value) Activate();
            else foreach (Behaviour b in before) b.Deactivated();
        }

        internal List<Behaviour> Behaviours(bool onlyActive)
        {
            List<Behaviour> list = new List<Behaviour>();
            Collect(this, list, onlyActive);
            return list;
        }
        static void Collect(GameObject go, List<Behaviour> list, bool onlyActive)
        {
            if (onlyActive && !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour && !c.destroyed) list.Add((Behaviour)c);
            foreach (Transform child in go._transform.children.ToArray()) Collect(child.gameObject, list, onlyActive);
        }

        /// <summary>Sends Awake and OnEnable to what this object's activation woke.</summary>
        internal void Activate()
        {
            foreach (Behaviour b in Behaviours(true)) b.Activated();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour && activeInHierarchy) ((Behaviour)c).Activated();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        /// <summary>
        /// Unity also has an overload of this method that takes includeInactive. This stub has only
        /// this form, which never looks into inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            AddInChildren(this, list, includeInactive);
            return list.ToArray();
        }
        static void AddInChildren<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform.children) AddInChildren(child.gameObject, list, includeInactive);
        }

        /// <summary>
        /// Only the form with a value and options exists in this stub. Unity's GameObject also has
        /// SendMessage forms without a value, without options, or without both.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).Message(methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>The first active object of that name; a "a/b" path names b under an object named a.</summary>
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (slash < 0) return go;
                Transform t = go.transform.Find(name.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
