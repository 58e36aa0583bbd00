// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: engine messages (Awake, OnEnable,
// Start, Update, ...) are found by reflection and sent by Engine's frame loop; coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        /// <summary>
        /// Only this three-argument form exists in this stub. Unity's Component also has
        /// SendMessage forms that take just the name, the name and a value, or the name and
        /// options.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        internal bool awoken, onEnableSent, started;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go != null && go.activeInHierarchy)
                {
                    if (value) Activated(); else Deactivated();
                }
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && !destroyed && go.activeInHierarchy; } }

        internal virtual void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Track(this);
                Send("Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabledField && !onEnableSent)
            {
                onEnableSent = true;
                Send("OnEnable");
            }
        }

        internal virtual void Deactivated()
        {
            if (!onEnableSent) return;
            onEnableSent = false;
            Send("OnDisable");
        }

        internal virtual void Send(string message) { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            methods[key] = m;
            return m;
        }

        internal bool Has(string message) { return Find(GetType(), message) != null; }

        internal override void Send(string message) { Message(message, null); }

        /// <summary>Calls the named method, with the value where it takes one; false when there is none.</summary>
        internal bool Message(string methodName, object value)
        {
            MethodInfo m = Find(GetType(), methodName);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator) StartCoroutine((IEnumerator)result);
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

        internal override void Deactivated()
        {
            base.Deactivated();
            if (!go.activeInHierarchy || destroyed) StopAllCoroutines();
        }
    }
}
