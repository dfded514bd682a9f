/*
 * Stand-in for UnityEngine.GameObject: a named node of the scene holding a Transform and
 * other components, active or not. Activation runs Awake/OnEnable/OnDisable through the
 * hierarchy at once; a GameObject under a prefab asset (Resources.Prefab) gets no messages.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        internal bool activeSelfValue = true;

        /* Set on a prefab root made by Resources.Prefab: it and its children are not in the scene. */
        internal bool isAsset;

        /* Set by DontDestroyOnLoad on a root: a scene load keeps it. */
        internal bool keepOnLoad;

        /// <summary>
        /// Any string is stored in this stub. Unity throws when a tag that is not defined in the
        /// project's tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored in this stub. Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
        }

        internal GameObject(string name, bool asset, bool rect)
        {
            objName = name;
            isAsset = asset;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            World.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentValue)
                    if (!t.gameObject.activeSelfValue)
                        return false;
                return true;
            }
        }

        /* In the scene (not destroyed, not part of a prefab asset) and active in the hierarchy. */
        internal bool LiveInScene
        {
            get
            {
                if (destroyed)
                    return false;
                Transform t = transform;
                for (; ; t = t.parentValue)
                {
                    if (!t.gameObject.activeSelfValue)
                        return false;
                    if (t.parentValue == null)
                        return !t.gameObject.isAsset;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool before = LiveInScene;
            activeSelfValue = value;
            if (LiveInScene != before)
                World.Propagate(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return transform is RectTransform ? transform : transform.BecomeRect();
            if (type == typeof(Transform))
                return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in r.types)
                    if (GetComponent(needed) == null)
                        AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            SerialRules.FillNulls(c, 0);
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                World.behaviours.Add(b);
                b.Refresh();
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /* This object, active or not, and its descendants, depth first in child order; inactive
           children are skipped unless asked for. */
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list, bool self = false)
        {
            if (!self && !includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentValue)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // ---- Messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /* Calls the method on every MonoBehaviour of this object (disabled ones too); an inactive
           object gets nothing, as in Unity. */
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (LiveInScene)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed && Messages.Send(b, methodName, value))
                        received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}
