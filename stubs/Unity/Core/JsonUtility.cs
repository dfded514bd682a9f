/*
 * Stand-in for UnityEngine.JsonUtility, handed on to Newtonsoft.Json with Unity's rules: the
 * serialized fields only (public or [SerializeField], see SerialRules; no properties,
 * [NonSerialized] skipped), enums as ints, nested [Serializable] classes, arrays and List<T>;
 * a missing string/list/class is written as "" / [] / a default object. UnityEngine.Object
 * references are left out. FromJsonOverwrite keeps the fields the JSON lacks, fills nested
 * objects in place and builds them even without a parameterless constructor. Bad JSON throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
        });

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        /// <summary>
        /// Newtonsoft serializes whatever it is given at top level, so an array or a primitive
        /// becomes a JSON array or value here. Unity's JsonUtility does not support those as the
        /// root value.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                serializer.Serialize(w, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            object target = SerialRules.New(type);
            SerialRules.FillNulls(target, 0);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
                throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json))
                return;
            try
            {
                using (var r = new JsonTextReader(new StringReader(json)))
                {
                    serializer.Populate(r, objectToOverwrite);
                    while (r.Read())
                        if (r.TokenType != JsonToken.Comment)
                            throw new JsonReaderException("Unexpected content after the JSON object.");
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                foreach (FieldInfo f in SerialRules.Fields(objectType))
                    if (!RefersToObjects(f.FieldType))
                        list.Add(f);
                return list;
            }

            /// <summary>
            /// Fields whose type, or element type, is a UnityEngine.Object are dropped entirely in
            /// this stub. Unity's JsonUtility writes such a reference as an object holding its
            /// instance ID.
            /// </summary>
            private static bool RefersToObjects(Type t)
            {
                Type e = t.IsArray ? t.GetElementType() : SerialRules.IsList(t) ? t.GetGenericArguments()[0] : t;
                return typeof(Object).IsAssignableFrom(e);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                Type t = ((FieldInfo)member).FieldType;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.ObjectCreationHandling = SerialRules.IsPlainClass(t) ? ObjectCreationHandling.Reuse : ObjectCreationHandling.Replace;
                p.ValueProvider = new DefaultingProvider(p.ValueProvider, t);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    c.DefaultCreator = () => SerialRules.New(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }

        /* Writes what Unity's serializer would hold where a field is null. */
        private sealed class DefaultingProvider : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;

            internal DefaultingProvider(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            /* A missing nested class is stored, so reading fills it in place. */
            public object GetValue(object target)
            {
                object v = inner.GetValue(target);
                if (v != null)
                    return v;
                v = SerialRules.Default(type, 0);
                if (SerialRules.IsPlainClass(type))
                    inner.SetValue(target, v);
                return v;
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }
}
