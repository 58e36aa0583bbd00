// Stand-in for the Unity engine's UnityEngine.Object: destroyed objects equal null, Instantiate clones a
// GameObject hierarchy with its components, Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindObjectsOfType(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a component comes back as the very same
            // instance in this stub, while Unity's Instantiate returns a new copy of it.
            if (go == null) return original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CloneHierarchy(go, null, map);
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = go.name + "(Clone)";
            Engine.Register(copy);
            copy.Activate();
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CloneHierarchy(GameObject go, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(go.name, false);
            copy.activeSelfField = go.activeSelf;
            map[go] = copy;
            map[go.transform] = copy.transform;
            copy.transform.CopyFrom(go.transform);
            if (parent != null) copy.transform.AttachTo(parent);
            foreach (Component c in go.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in go.transform.children.ToArray())
                CloneHierarchy(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsInitOnly && !stub) || f.IsNotSerialized) continue;
                    // For classes outside the stub assembly only public fields are copied, so a
                    // private field marked SerializeField keeps its default value in the clone,
                    // unlike Unity, which copies it.
                    if (!stub && !f.IsPublic) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in (IList)value) l.Add(Remap(e, map));
                return l;
            }
            // A plug-in's own plain object (an NGUI EventDelegate) is copied with its references.
            Type type = value.GetType();
            // A plain class from any other assembly is returned as the same reference, so original
            // and clone share it, whereas Unity copies serializable classes by value.
            if (type.IsClass && !(value is Delegate) && type.Assembly == typeof(Object).Assembly && !(value is Object))
            {
                object copy = type.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly || f.FieldType.IsClass) f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
