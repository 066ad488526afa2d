// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject): the device and its
// Java plug-in are not here. runOnUiThread runs the runnable, and a static call on a Java class is
// recorded with its arguments in AndroidJavaClass.calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        public string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread") ((AndroidJavaRunnable)args[0])();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public static List<string> calls = new List<string>();
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string call = className + "." + methodName + "(";
            foreach (object a in args) call += (a is AndroidJavaObject ? ((AndroidJavaObject)a).className : a) + ",";
            calls.Add(call.TrimEnd(',') + ")");
        }
    }
}
