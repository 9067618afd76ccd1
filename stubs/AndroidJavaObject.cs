// Stand-in for the engine's bridge to Java (AndroidJavaObject) and, behind it, the Android side
// of the project's Java plugins: GetStorageDirectoryPath answers a gallery folder under
// Application.persistentDataPath; every other call is only logged with its arguments.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + className + "." + methodName + "(" + string.Join(", ", args.Select(Format)) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            if (methodName == "GetStorageDirectoryPath")
                return (ReturnType)(object)(Path.Combine(Application.persistentDataPath, "Gallery") + Path.DirectorySeparatorChar);
            return default(ReturnType);
        }

        static string Format(object arg)
        {
            var list = arg as string[];
            return list != null ? "[" + string.Join(", ", list) + "]" : arg == null ? "null" : arg.ToString();
        }
    }
}
