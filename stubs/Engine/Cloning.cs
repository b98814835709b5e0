// Stand-in for the game engine's object cloning behind Object.Instantiate (hierarchy copy with reference remapping).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Builds the copy behind Instantiate by reflection. Every object and live component in the
    /// hierarchy is created and mapped first. Component fields are then copied, with references
    /// into the hierarchy remapped. After that the transforms are parented, the clones are
    /// registered, and the clones are activated. Unlike Unity's Instantiate, which carries over
    /// only serialized fields, this stub copies every field that is not readonly. That includes
    /// private fields without SerializeField and fields marked NonSerialized.
    /// </summary>
    internal static class Cloner
    {
        private static readonly object Keep = new object();
        private static readonly Dictionary<Type, FieldInfo[]> s_ComponentFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> s_PlainFields = new Dictionary<Type, FieldInfo[]>();
        private const int MaxDepth = 10;

        private sealed class Context
        {
            public Dictionary<Object, Object> map;
            public Dictionary<object, object> plain = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, out Dictionary<Object, Object> map)
        {
            List<GameObject> sources = new List<GameObject>();
            Collect(source, sources);
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> clones = new List<GameObject>();
            foreach (GameObject s in sources)
            {
                GameObject c = new GameObject(s.name, true);
                c.m_ActiveSelf = s.m_ActiveSelf;
                c.tag = s.tag;
                c.layer = s.layer;
                map[s] = c;
                clones.Add(c);
                foreach (Component comp in s.m_Components)
                {
                    if (comp.m_Destroyed)
                    {
                        continue;
                    }
                    Component nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                    nc.m_GameObject = c;
                    c.m_Components.Add(nc);
                    if (comp is Transform)
                    {
                        c.transform = (Transform)nc;
                    }
                    map[comp] = nc;
                }
            }
            GameObject root = clones[0];
            root.name = source.name + "(Clone)";

            Context ctx = new Context { map = map };
            foreach (GameObject s in sources)
            {
                foreach (Component comp in s.m_Components)
                {
                    Object target;
                    if (!comp.m_Destroyed && map.TryGetValue(comp, out target))
                    {
                        CopyComponent(comp, (Component)target, ctx);
                    }
                }
            }

            for (int i = 0; i < sources.Count; i++)
            {
                Transform st = sources[i].transform;
                Transform ct = clones[i].transform;
                if (i > 0)
                {
                    ct.SetParent((Transform)map[st.parent], false);
                }
                ct.localPosition = st.localPosition;
                ct.localRotation = st.localRotation;
                ct.localScale = st.localScale;
            }
            foreach (GameObject c in clones)
            {
                EngineHost.Register(c);
            }
            if (parent != null)
            {
                Transform rt = root.transform;
                rt.SetParent(parent, false);
                Transform st = source.transform;
                rt.localPosition = st.localPosition;
                rt.localRotation = st.localRotation;
                rt.localScale = st.localScale;
            }
            foreach (GameObject c in clones)
            {
                c.m_Building = false;
            }
            if (root.activeInHierarchy)
            {
                root.RefreshActivation();
            }
            return root;
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, list);
            }
        }

        private static void CopyComponent(Component source, Component target, Context ctx)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null)
            {
                ((Behaviour)target).m_Enabled = sb.m_Enabled;
            }
            foreach (FieldInfo f in ComponentFields(source.GetType()))
            {
                object v = CopyValue(f.GetValue(source), ctx, 0);
                if (!ReferenceEquals(v, Keep))
                {
                    f.SetValue(target, v);
                }
            }
        }

        // Fields declared below the engine's own bookkeeping classes (Transform's links and local values are
        // copied separately through its properties).
        private static FieldInfo[] ComponentFields(Type type)
        {
            FieldInfo[] fields;
            if (s_ComponentFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly)
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_ComponentFields[type] = fields;
            return fields;
        }

        private static FieldInfo[] PlainFields(Type type)
        {
            FieldInfo[] fields;
            if (s_PlainFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            fields = list.ToArray();
            s_PlainFields[type] = fields;
            return fields;
        }

        private static bool IsUserSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;
        }

        // The value the clone's field gets: references into the source hierarchy are remapped, lists, arrays and
        // serializable plain classes are copied, delegates and coroutine handles are not carried over.
        private static object CopyValue(object value, Context ctx, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return ctx.map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (value is Delegate || value is YieldInstruction || value is IEnumerator)
            {
                return null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                Type et = t.GetElementType();
                if (et.IsPrimitive || et.IsEnum || et == typeof(string) || src.Rank != 1)
                {
                    return src.Clone();
                }
                Array dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object v = CopyValue(src.GetValue(i), ctx, depth + 1);
                    dst.SetValue(ReferenceEquals(v, Keep) ? src.GetValue(i) : v, i);
                }
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src)
                {
                    object v = CopyValue(item, ctx, depth + 1);
                    dst.Add(ReferenceEquals(v, Keep) ? item : v);
                }
                return dst;
            }
            if (t.IsValueType)
            {
                return IsUserSerializable(t) ? CopyFields(value, RuntimeHelpers.GetUninitializedObject(t), ctx, depth) : value;
            }
            if (value is IEnumerable)
            {
                return Keep; // dictionaries and other collections the engine does not serialize
            }
            if (IsUserSerializable(t))
            {
                object copy;
                if (ctx.plain.TryGetValue(value, out copy))
                {
                    return copy;
                }
                copy = RuntimeHelpers.GetUninitializedObject(t);
                // Recording the copy here keeps two fields that share one serializable plain
                // object pointing at a single copy. Unity's serializer instead gives each such
                // field its own copy.
                ctx.plain[value] = copy;
                return CopyFields(value, copy, ctx, depth);
            }
            return value;
        }

        private static object CopyFields(object source, object target, Context ctx, int depth)
        {
            foreach (FieldInfo f in PlainFields(source.GetType()))
            {
                object v = CopyValue(f.GetValue(source), ctx, depth + 1);
                f.SetValue(target, ReferenceEquals(v, Keep) ? f.GetValue(source) : v);
            }
            return target;
        }
    }
}
