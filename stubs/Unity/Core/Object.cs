/*
 * Stand-in for UnityEngine.Object: the engine's base of every scene object and asset.
 * Carries the name, Unity's fake null (a destroyed object compares equal to null and is false
 * as a bool), Instantiate (a copy made the way Unity's serializer makes it, see Cloner),
 * Destroy (deferred to the end of the frame), DontDestroyOnLoad and the scene searches.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";

        internal bool destroyed;

        /* Set while Destroy runs OnDisable/OnDestroy, so a second Destroy does nothing. */
        internal bool dying;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.objName : objName; }
            set
            {
                if (this is Component c && !ReferenceEquals(c.gameObject, null))
                    c.gameObject.objName = value;
                else
                    objName = value;
            }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && !this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return this ? name + " (" + GetType().FullName + ")" : "null";
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        /* A shallow copy for assets that are not GameObjects or components (a Sprite, ...). */
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = copy.dying = false;
            copy.objName = objName + "(Clone)";
            return copy;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
                World.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            World.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unlike Unity, which warns and keeps nothing unless the object is a root, this marks
            // the root of the object's hierarchy for keeping.
            if (go)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- Scene searches (live scene objects that are active in the hierarchy) ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in World.FindAll(type))
                return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in World.FindAll(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }
    }
}
