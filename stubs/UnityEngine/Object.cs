// Stand-in for the engine's UnityEngine.Object: names, null-equality of destroyed objects,
// Destroy at the end of the frame, Instantiate's copy of a hierarchy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t <= 0f) Engine.destroyQueue.Add(obj);
            else Engine.delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the whole root hierarchy even when the target is a child object, whereas Unity
            // applies DontDestroyOnLoad only to root objects and warns for any other.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, true, position, rotation); }

        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject or a Component can be cloned here: for any other Object, such as a
            // Sprite, the cast gives null and the call throws, while Unity clones any Object.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            copy.Activate();
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.activeSelfValue = source.activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr) cr.anchoredPosition3D = sr.anchoredPosition3D;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Type type = c.GetType();
                Component made = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? (Component)Activator.CreateInstance(type, true)
                    : (Component)RuntimeHelpers.GetUninitializedObject(type);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(ct, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null nested reference stays null in the copy, whereas Unity's serializer gives a
            // null field of a serializable class a new default instance.
            if (value == null) return null;
            if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsSerializable && !(value is Delegate))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                // Every instance field of a nested serializable object is copied, including
                // private, non-serialized and readonly ones, while Unity copies only the fields it
                // serializes.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, f.IsStatic ? null : CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
