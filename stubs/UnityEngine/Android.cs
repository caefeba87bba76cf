// Stand-in for the engine's Android bridge (AndroidJavaObject): scripts make Java objects by class
// name and call their methods. Nothing answers on this host: no Java class is loaded, a call does
// nothing, and a call that returns a value returns the type's default.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
    }
}
