/*
 * Stands in for the Unity engine's AndroidJavaObject: there is no Java VM. Creating one succeeds;
 * calls do nothing and return the default value, except that a call typed AndroidJavaObject
 * returns a blank AndroidJavaObject (standing for the Java object), so chained calls do nothing too.
 * Calls that return nothing are written to the log ("Java: Class.method(args)"), which is where they can be seen.
 */
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        /// <summary>The Java class name given at creation.</summary>
        public string ClassName { get; }

        private static T Result<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T); }

        public T Call<T>(string methodName, params object[] args) { return Result<T>(); }
        public void CallStatic(string methodName, params object[] args) { Trace(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(); }
        public T GetStatic<T>(string fieldName) { return Result<T>(); }
        public void Dispose() { }

        private void Trace(string methodName, object[] args)
        {
            Debug.Log("Java: " + ClassName + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }
    }

    /// <summary>Stands in for the engine's AndroidJavaClass: a Java class for static calls (see AndroidJavaObject).</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
