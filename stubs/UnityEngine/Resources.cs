// Part of the plain stand-in for the Unity engine: TextAsset and Resources.Load from <output>/Resources.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static T Load<T>(string in_path) where T : Object {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(in_path) ?? "");
            // Only TextAsset loads here; any other type gives null, unlike Unity's Resources.Load.
            string file = typeof(T) != typeof(TextAsset) || !Directory.Exists(dir) ? null
                : Directory.GetFiles(dir, Path.GetFileName(in_path) + ".*").FirstOrDefault();
            if (file == null) { return null; }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(in_path) } as T;
        }
    }
}
