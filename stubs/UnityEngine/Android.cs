// Stands in for the engine's Java bridge: Java class names map to C# stand-ins of the same full name, called by reflection.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly object target; // null for a class
        readonly Type type;

        internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }

        public void Call(string methodName, params object[] args) => Invoke(target, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Convert<T>(Invoke(target, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(null, methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            if (type.GetField(fieldName, flags) is FieldInfo f) return Convert<T>(f.GetValue(null));
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
        }

        /// <summary>
        /// Does nothing here; in Unity, Dispose releases the object's Java reference.
        /// </summary>
        public void Dispose() { }

        object Invoke(object instance, string name, object[] args)
        {
            args = (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            // Overloads are told apart only by argument count, taking the first match, while Unity
            // also matches argument types.
            return CallMethod(Pick(type.GetMethods(flags), name, args) ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.FullName + "." + name), instance, args);
        }

        // By name and argument count.
        internal static MethodInfo Pick(MethodInfo[] methods, string name, object[] args) =>
            methods.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);

        internal static object CallMethod(MethodInfo method, object instance, object[] args)
        {
            try { return method.Invoke(instance, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // Strings and primitives come back as they are; any other object is wrapped.
        static T Convert<T>(object value)
        {
            if (value == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value, value.GetType());
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, Find(className)) { }

        static Type Find(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) try { type = Assembly.Load("Assembly-CSharp-firstpass").GetType(className); } catch (Exception) { }
            return type ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }

    // A Java interface implemented in C#: the Java side (a stand-in) calls Invoke, which runs the subclass's method of that name.
    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored; in Unity it names the Java interface the proxy
        /// implements.
        /// </summary>
        public AndroidJavaProxy(string javaInterface) { }

        public virtual object Invoke(string methodName, object[] args)
        {
            args ??= new object[0];
            var method = AndroidJavaObject.Pick(GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance), methodName, args)
                ?? throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName);
            return AndroidJavaObject.CallMethod(method, this, args);
        }
    }
}
