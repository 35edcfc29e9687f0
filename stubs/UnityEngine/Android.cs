// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject, the bridge to the Java side. Here
// the Java side is .NET: a class name is registered with the .NET type standing for it, and calls reach
// that type's public members by reflection. An unregistered class throws, as off a device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
        private readonly object target;
        private readonly Type type;

        internal AndroidJavaObject(object target, Type type)
        {
            this.target = target;
            this.type = type;
        }

        /// <summary>Reads a public static field or property of the class.</summary>
        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            PropertyInfo property = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null && property == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return Convert<T>(field != null ? field.GetValue(null) : property.GetValue(null));
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo method = type.GetMethods(Members).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(method.IsStatic ? null : target, args);
        }

        private static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default : (T)(object)new AndroidJavaObject(value, value.GetType());
            return (T)value;
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        /// <summary>Makes the .NET type stand for the Java class of that name.</summary>
        public static void Register(string className, Type type) { classes[className] = type; }

        public AndroidJavaClass(string className) : base(null, Find(className)) { }

        private static Type Find(string className)
        {
            if (!classes.TryGetValue(className, out Type type))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return type;
        }
    }
}
