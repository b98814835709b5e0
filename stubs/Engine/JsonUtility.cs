// Stand-in for the game engine's JSON serializer (UnityEngine.JsonUtility), handing on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // The engine's serializer stops filling nested objects past this depth.
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonException ex)
            {
                throw new ArgumentException("JSON parse error: " + ex.Message, ex);
            }
            JObject obj = token as JObject;
            if (obj == null)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            // This stub has no type check here, so it builds a new MonoBehaviour or
            // ScriptableObject like any other type, while Unity's JsonUtility throws an
            // ArgumentException for such types.
            object target = Create(type);
            return Populate(target, obj, 0);
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return WriteObject(obj, 0).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        private static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Public fields and [SerializeField] ones of the types the engine serializes; no properties.
        private static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        || !IsSupported(f.FieldType, true) || !names.Add(f.Name))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        private static bool IsSupported(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSupported(t.GetElementType(), false);
            }
            if (IsList(t))
            {
                return allowCollection && IsSupported(t.GetGenericArguments()[0], false);
            }
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                return false;
            }
            if (t.IsValueType)
            {
                return t.Assembly == typeof(Object).Assembly || IsSerializableClass(t);
            }
            return IsSerializableClass(t);
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition
                && !typeof(IEnumerable).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsComposite(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !IsList(t);
        }

        private static object Populate(object target, JObject obj, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JToken tok;
                object value = f.GetValue(target);
                if (obj.TryGetValue(f.Name, out tok))
                {
                    value = Read(tok, f.FieldType, value, depth + 1);
                }
                if (value == null && !f.FieldType.IsValueType && IsComposite(f.FieldType) && depth < MaxDepth)
                {
                    value = Fill(Create(f.FieldType), depth + 1);
                }
                f.SetValue(target, value);
            }
            return target;
        }

        // A new nested object never has a null [Serializable] class field.
        private static object Fill(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) == null && IsComposite(f.FieldType) && !f.FieldType.IsValueType && depth < MaxDepth)
                {
                    f.SetValue(target, Fill(Create(f.FieldType), depth + 1));
                }
            }
            return target;
        }

        private static object Read(JToken tok, Type type, object existing, int depth)
        {
            if (tok.Type == JTokenType.Null)
            {
                return type.IsValueType ? existing : null;
            }
            if (type == typeof(string))
            {
                return tok is JValue ? tok.ToObject<string>() : existing;
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                try
                {
                    return tok.ToObject(type);
                }
                catch (Exception)
                {
                    return existing;
                }
            }
            if (type.IsArray || IsList(type))
            {
                JArray arr = tok as JArray;
                if (arr == null)
                {
                    return existing;
                }
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JToken item in arr)
                {
                    object v = Read(item, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth + 1);
                    if (v == null && IsComposite(et) && depth < MaxDepth)
                    {
                        v = Fill(Create(et), depth + 1);
                    }
                    items.Add(v);
                }
                if (!type.IsArray)
                {
                    return items;
                }
                Array result = Array.CreateInstance(et, items.Count);
                items.CopyTo(result, 0);
                return result;
            }
            JObject obj = tok as JObject;
            if (obj == null)
            {
                return existing;
            }
            return Populate(existing ?? Create(type), obj, depth);
        }

        private static JObject WriteObject(object obj, int depth)
        {
            JObject result = new JObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                result[f.Name] = Write(f.GetValue(obj), f.FieldType, depth + 1);
            }
            return result;
        }

        private static JToken Write(object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return new JValue((string)value ?? "");
            }
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value));
            }
            if (type.IsPrimitive)
            {
                return new JValue(value);
            }
            if (type.IsArray || IsList(type))
            {
                JArray arr = new JArray();
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        arr.Add(Write(item, et, depth + 1));
                    }
                }
                return arr;
            }
            if (depth > MaxDepth * 2)
            {
                return new JObject();
            }
            if (value == null)
            {
                if (depth >= MaxDepth)
                {
                    return new JObject();
                }
                value = Fill(Create(type), depth);
            }
            return WriteObject(value, depth);
        }
    }
}
