// Stand-in for Unity's Android bridge and the game's Android activity, the billing side. There is no
// store here: every purchase is answered unpaid, as the activity answers a canceled one, by sending
// InAppBought "<id>#1" to the object "ZenvirixAndroidInApps". Nothing makes it answer paid.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }

        /// <summary>The activity's only call here is BuyInApp(id).</summary>
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android activity: " + methodName + " " + args[0]);
            GameObject.Find("ZenvirixAndroidInApps").SendMessage("InAppBought", args[0] + "#1");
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
    }
}
