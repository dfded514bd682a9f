/*
 * Stand-in for the part of Unity's serializer that Instantiate and AddComponent rely on.
 * SerialRules says which fields Unity serializes: public or [SerializeField], not
 * [NonSerialized], not static/const/readonly, of a serializable type (primitives, string, enums,
 * Unity value structs, [Serializable] classes and structs, arrays and List<T> of those,
 * UnityEngine.Object references). Cloner copies a GameObject tree by those rules: a
 * [Serializable] class gets its own copy per clone, references into the copied tree point at
 * the copies, other references stay, other fields keep the new object's defaults. Like Unity's
 * serializer it leaves no serialized string, array, list or [Serializable] class null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerialRules
    {
        /// <summary>
        /// Nested [Serializable] classes stop at seven levels here; Unity's serializer stops at a
        /// depth of ten.
        /// </summary>
        private const int MaxDepth = 7;

        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /* The serialized fields of a type, base class fields first, engine bases left out. */
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (cache.TryGetValue(type, out found))
                return found;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t))
                return IsElement(t.GetGenericArguments()[0]);
            return IsPlainClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false));
        }

        private static bool IsElement(Type e)
        {
            return !e.IsArray && !IsList(e) && IsSerializable(e);
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /* A [Serializable] class of the project or a plug-in (not a .NET collection). */
        internal static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                   && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                   && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        /* A new instance, through the parameterless constructor when there is one. */
        internal static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /* What Unity's serializer puts where a value is missing. */
        internal static object Default(Type t, int depth)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t))
                return Activator.CreateInstance(t);
            if (IsPlainClass(t) && depth < MaxDepth)
            {
                object o = New(t);
                FillNulls(o, depth + 1);
                return o;
            }
            return null;
        }

        internal static void FillNulls(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v == null)
                    f.SetValue(target, Default(f.FieldType, depth));
                else if (IsPlainClass(v.GetType()) && depth < MaxDepth)
                    FillNulls(v, depth + 1);
            }
        }

        internal static object Copy(object v, Type declared, Dictionary<object, Object> map, int depth)
        {
            if (v == null)
                return Default(declared, depth);
            if (v is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            // A struct is kept as one whole value, so a list or array inside a [Serializable]
            // struct stays shared with the original, and an object reference inside it still
            // points into the original tree. Unity's serializer copies and remaps struct fields
            // one by one.
            if (t.IsValueType || v is string)
                return v;
            if (v is Array a)
            {
                Type e = t.GetElementType();
                Array arr = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++)
                    arr.SetValue(Copy(a.GetValue(i), e, map, depth + 1), i);
                return arr;
            }
            if (IsList(t))
            {
                Type e = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                    list.Add(Copy(item, e, map, depth + 1));
                return list;
            }
            if (depth >= MaxDepth)
                return null;
            object copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
                return original.CloneAsset();
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(root, map, pairs);
            copy.objName = root.objName + "(Clone)";
            foreach (var p in pairs)
                SerialRules.CopyFields(p.Key, p.Value, map, 0);
            Transform t = copy.transform;
            if (parent != null)
            {
                t.parentValue = parent;
                parent.children.Add(t);
            }
            else if (!placed)
            {
                t.position = root.transform.position;
                t.rotation = root.transform.rotation;
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            if (copy.LiveInScene)
                World.Propagate(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.objName, false, src.transform is RectTransform);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                if (c.destroyed)
                    continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = dst;
                dst.components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
                if (d is Behaviour db)
                    db.enabledValue = ((Behaviour)c).enabledValue;
                if (d is MonoBehaviour mb)
                    World.behaviours.Add(mb);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.transform.parentValue = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }
    }
}
