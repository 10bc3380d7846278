// Stand-in for Unity's AndroidJavaObject: written from this project's callers (src/GoogleMobileAds/Android), not from
// Unity's code. There is no Java side off Android: calls do nothing and answer the default value.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }
    }
}
