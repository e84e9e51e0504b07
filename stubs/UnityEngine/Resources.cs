// Stand-in for Unity's Resources: reads files from Resources/ beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Only text assets load; Unity's Load also returns other asset types.
            if (typeof(T) != typeof(TextAsset)) return null;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            if (files.Length == 0) return null;
            Array.Sort(files, StringComparer.Ordinal);
            var asset = new TextAsset(File.ReadAllText(files[0])) { name = Path.GetFileName(path) };
            return (T)(Object)asset;
        }
    }
}
