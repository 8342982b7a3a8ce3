// Stand-in for the engine's GameObject: components, tag, layer, and activation that calls
// Awake/OnEnable/OnDisable on the behaviours as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        Transform trans;

        /// <summary>
        /// This stub accepts any string as a tag. Unity reports an error when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool activateNow)
        {
            this.name = name;
            trans = new Transform();
            Attach(trans);
            Engine.Register(this);
        }

        /// <summary>Builds an object with a RectTransform, as UI objects have.</summary>
        internal GameObject(string name, bool activateNow, bool rect)
        {
            this.name = name;
            trans = rect ? new RectTransform() : new Transform();
            Attach(trans);
            Engine.Register(this);
        }

        public static GameObject NewUI(string name) { return new GameObject(name, true, true); }

        /// <summary>A prefab: an asset outside the scene, never active, copied by Instantiate.</summary>
        public static GameObject NewPrefab(string name) { return new GameObject(name) { isAsset = true }; }

        internal bool InScene { get { return !destroyed && !trans.root.gameObject.isAsset; } }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = trans; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue || t.gameObject.isAsset) return false;
                return true;
            }
        }

        /// <summary>Every live component, for the host.</summary>
        public Component[] GetComponents() { return components.FindAll(c => !c.destroyed).ToArray(); }

        /// <summary>
        /// A tag that is not defined just compares unequal in this stub. Unity's CompareTag reports
        /// an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string other) { return tag == other; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            Engine.HierarchyChanged(this, before);
        }

        internal void Activate() { Engine.HierarchyChanged(this, false); }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = type.GetConstructor(Type.EmptyTypes) != null
                ? (Component)Activator.CreateInstance(type, true)
                : (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Attach(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (T c in GetComponentsInChildren<T>(includeInactive)) return c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(trans, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            GameObject go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T x && !c.destroyed) found.Add(x);
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && !o)) return c;
            }
            return default(T);
        }
    }
}
