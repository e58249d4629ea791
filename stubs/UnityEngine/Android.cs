// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity engine). There is no Java
// runtime here, as in the editor: creating one fails.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new UnityException("No Java runtime: cannot create " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new UnityException("No Java runtime");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new UnityException("No Java runtime");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
