// Stand-in for the phone: the native activity with its ad services, reached through
// AndroidJavaClass/AndroidJavaObject, and the vibrator. Each call is printed and kept in
// Engine.calls; none shows an ad or answers: the native layer's answers come from the host's `send`.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
            Engine.Phone(methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T();
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Engine.Phone("Vibrate()");
        }
    }
}
