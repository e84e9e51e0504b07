// Stand-in for Unity's AndroidJavaClass, through which the game calls its Android ad bridge: prints the call.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        public void CallStatic(string methodName, params object[] args) =>
            Console.Out.WriteLine("Android " + className + "." + methodName + "(" + string.Join(", ", (args ?? Array.Empty<object>()).Select(a => a?.ToString() ?? "null")) + ")");

        // No Java handle is held here, so there is nothing to release.
        public void Dispose()
        {
        }
    }
}
