// Stand-in for the game engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI, jvalue),
// dispatching by Java class and method name to C# objects that the host registers in AndroidBridge.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class AndroidBridge
    {
        private static readonly Dictionary<string, Func<object[], object>> s_Classes = new Dictionary<string, Func<object[], object>>();
        private static readonly Dictionary<string, Dictionary<string, object>> s_Statics = new Dictionary<string, Dictionary<string, object>>();
        private static readonly Dictionary<IntPtr, AndroidJavaObject> s_Handles = new Dictionary<IntPtr, AndroidJavaObject>();
        private static readonly Dictionary<IntPtr, string> s_MethodIds = new Dictionary<IntPtr, string>();
        private static long s_NextHandle = 0x1000;

        public static void RegisterClass(string javaClass, Func<object[], object> constructor)
        {
            s_Classes[javaClass] = constructor;
        }

        public static void SetStatic(string javaClass, string field, object value)
        {
            Dictionary<string, object> fields;
            if (!s_Statics.TryGetValue(javaClass, out fields))
            {
                fields = new Dictionary<string, object>();
                s_Statics[javaClass] = fields;
            }
            fields[field] = value;
        }

        internal static void Clear()
        {
            s_Classes.Clear();
            s_Statics.Clear();
            s_Handles.Clear();
            s_MethodIds.Clear();
        }

        internal static bool IsKnown(string javaClass)
        {
            return s_Classes.ContainsKey(javaClass) || s_Statics.ContainsKey(javaClass);
        }

        internal static object Construct(string javaClass, object[] args)
        {
            Func<object[], object> ctor;
            if (!s_Classes.TryGetValue(javaClass, out ctor))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + javaClass);
            }
            try
            {
                return ctor(args);
            }
            catch (Exception ex)
            {
                throw new AndroidJavaException(ex.GetType().Name + ": " + ex.Message, ex);
            }
        }

        internal static object GetStatic(string javaClass, string field)
        {
            Dictionary<string, object> fields;
            object value;
            if (!s_Statics.TryGetValue(javaClass, out fields) || !fields.TryGetValue(field, out value))
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + field + "' in class " + javaClass);
            }
            return value;
        }

        internal static IntPtr NewHandle(AndroidJavaObject owner)
        {
            IntPtr handle = new IntPtr(s_NextHandle++);
            s_Handles[handle] = owner;
            return handle;
        }

        internal static AndroidJavaObject FromHandle(IntPtr handle)
        {
            AndroidJavaObject owner;
            if (!s_Handles.TryGetValue(handle, out owner))
            {
                throw new AndroidJavaException("java.lang.NullPointerException: unknown JNI reference");
            }
            return owner;
        }

        internal static IntPtr NewMethodId(string name)
        {
            IntPtr handle = new IntPtr(s_NextHandle++);
            s_MethodIds[handle] = name;
            return handle;
        }

        internal static string MethodName(IntPtr methodId)
        {
            string name;
            if (!s_MethodIds.TryGetValue(methodId, out name))
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: unknown method id");
            }
            return name;
        }

        // Calls the public C# method of that name and argument count on the target.
        internal static object Dispatch(object target, string method, object[] args)
        {
            if (target == null)
            {
                throw new AndroidJavaException("java.lang.NullPointerException: calling " + method + " on a class");
            }
            args = args ?? new object[0];
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length != args.Length)
                {
                    continue;
                }
                object[] converted;
                if (!TryConvertArgs(ps, args, out converted))
                {
                    continue;
                }
                try
                {
                    return m.Invoke(m.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, converted, null);
                }
                catch (Exception ex)
                {
                    throw new AndroidJavaException(ex.GetType().Name + ": " + ex.Message, ex);
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + method + "' and " + args.Length
                + " arguments in class " + target.GetType().Name);
        }

        private static bool TryConvertArgs(ParameterInfo[] ps, object[] args, out object[] converted)
        {
            converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                object a = args[i];
                if (a is AndroidJavaObject)
                {
                    a = ((AndroidJavaObject)a).m_Target;
                }
                if (a is IntPtr && pt != typeof(IntPtr) && s_Handles.ContainsKey((IntPtr)a))
                {
                    a = s_Handles[(IntPtr)a].m_Target;
                }
                if (a == null)
                {
                    if (pt.IsValueType)
                    {
                        return false;
                    }
                }
                else if (!pt.IsInstanceOfType(a))
                {
                    if (!(a is IConvertible) || !(pt.IsPrimitive || pt == typeof(string) || pt == typeof(decimal)))
                    {
                        return false;
                    }
                    try
                    {
                        a = Convert.ChangeType(a, pt);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                converted[i] = a;
            }
            return true;
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }

        public AndroidJavaException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Unity's AndroidJavaObject implements IDisposable and has Dispose. This stub has neither, and
    /// it has no CallStatic either.
    /// </summary>
    public class AndroidJavaObject
    {
        internal object m_Target;
        internal readonly string m_ClassName;
        private IntPtr m_RawObject;
        private IntPtr m_RawClass;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Target = AndroidBridge.Construct(className, Unwrap(args));
        }

        // For AndroidJavaClass and for wrapping a returned object.
        internal AndroidJavaObject(string className, object target, bool wrap)
        {
            m_ClassName = className;
            m_Target = target;
        }

        private static object[] Unwrap(object[] args)
        {
            object[] result = new object[args == null ? 0 : args.Length];
            for (int i = 0; i < result.Length; i++)
            {
                AndroidJavaObject ajo = args[i] as AndroidJavaObject;
                result[i] = ajo != null ? ajo.m_Target : args[i];
            }
            return result;
        }

        internal static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType().FullName, value, true);
            }
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)value.ToString();
            }
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidBridge.Dispatch(m_Target, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(AndroidBridge.Dispatch(m_Target, methodName, args));
        }

        /// <summary>
        /// Here the raw object and raw class are both new handles to this same wrapper, not JNI
        /// references. In Unity, GetRawObject gives the Java object's reference and GetRawClass the
        /// reference of its Java class.
        /// </summary>
        public IntPtr GetRawObject()
        {
            if (m_RawObject == IntPtr.Zero)
            {
                m_RawObject = AndroidBridge.NewHandle(this);
            }
            return m_RawObject;
        }

        public IntPtr GetRawClass()
        {
            if (m_RawClass == IntPtr.Zero)
            {
                m_RawClass = AndroidBridge.NewHandle(this);
            }
            return m_RawClass;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null, true)
        {
            if (!AndroidBridge.IsKnown(className))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            return Convert<T>(AndroidBridge.GetStatic(m_ClassName, fieldName));
        }
    }

    // A JNI argument; only the object reference member is used here.
    public struct jvalue
    {
        /// <summary>
        /// Unity's jvalue also has the primitive members z, b, c, s, i, j, f and d. This stub has
        /// none of them.
        /// </summary>
        public IntPtr l;
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// The signature is ignored and the name isn't looked up, so any name gets a new id here.
        /// Unity's GetMethodID looks the method up in the class by name and signature.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
        {
            AndroidBridge.FromHandle(clazz);
            return AndroidBridge.NewMethodId(name);
        }

        // Calls the method on the object behind obj, passing each args[i].l.
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            AndroidJavaObject target = AndroidBridge.FromHandle(obj);
            object[] values = new object[args == null ? 0 : args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = args[i].l;
            }
            AndroidBridge.Dispatch(target.m_Target, AndroidBridge.MethodName(methodID), values);
        }
    }
}
