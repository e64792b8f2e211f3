// Engine stand-in: Resources.Load reads the files under Resources/ beside the program: a text or data
// file becomes a TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] mBytes;

        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { mBytes = bytes; }

        public byte[] bytes { get { return mBytes; } }
        public string text { get { return Encoding.UTF8.GetString(mBytes); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        static readonly System.Collections.Generic.Dictionary<string, Object> sLoaded = new System.Collections.Generic.Dictionary<string, Object>();

        // The same path gives the same asset each time.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file == null) return null;
            if (!sLoaded.TryGetValue(file, out Object asset))
            {
                asset = ReadAsset(file, File.ReadAllBytes(file));
                sLoaded[file] = asset;
            }
            // The first file with the name is loaded whatever its kind, so a type that does not
            // match gives null here, where Unity picks the asset of the requested type.
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        // Turns a file's bytes into the asset it stands for.
        internal static Object ReadAsset(string file, byte[] bytes)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    return Prefab.Read(name, Encoding.UTF8.GetString(bytes));
                case ".asset":
                    Object asset = Prefab.ReadScriptableObject(Encoding.UTF8.GetString(bytes));
                    if (asset == null) goto default;
                    asset.name = name;
                    return asset;
                case ".png":
                case ".jpg":
                    // Art is a blank placeholder; a PNG's header gives its size.
                    bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                    return new Texture2D(png ? ReadBigEndian(bytes, 16) : 1, png ? ReadBigEndian(bytes, 20) : 1) { name = name };
                case ".wav":
                case ".ogg":
                case ".mp3":
                    return new AudioClip { name = name };
                default:
                    return new TextAsset(bytes) { name = name };
            }
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) == name && !file.EndsWith(".meta")) return file;
            }
            return null;
        }

        static int ReadBigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        /// <summary>
        /// Frees nothing here, and loaded assets stay cached; Unity unloads assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
