// Stand-in for the UnityEngine Android bridge (AndroidJavaObject/Class, AndroidJNI, AndroidJNIHelper, jvalue):
// there is no Java side. Calls do nothing and return defaults (a static call without a result, such as the share
// sheet's, is printed); a call typed as a Java object returns a blank
// object, so chained calls reach their default answers instead of failing. The device answers its
// ANDROID_ID with SystemInfo.deviceUniqueIdentifier.
using System;

namespace UnityEngine
{
    public struct jvalue
    {
    }

    public class AndroidJavaObject : IDisposable
    {
        public string className { get; }

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal static T Answer<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("java.lang.Object");
            return default;
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Answer<T>();
        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("[Android] " + className + "." + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => a is AndroidJavaObject j ? j.className : a + "")) + ")");
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            // Settings.Secure.getString(resolver, "android_id"): the device's own id.
            if (className == "android.provider.Settings$Secure" && args.Length == 2 && "android_id".Equals(args[1]) && typeof(T) == typeof(string))
                return (T)(object)SystemInfo.deviceUniqueIdentifier;
            return Answer<T>();
        }
        public T Get<T>(string fieldName) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) => IntPtr.Zero;
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => IntPtr.Zero;
        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => null;
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => IntPtr.Zero;
        public static jvalue[] CreateJNIArgArray(object[] args) => new jvalue[args?.Length ?? 0];
    }
}
