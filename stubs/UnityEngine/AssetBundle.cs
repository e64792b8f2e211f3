// Engine stand-in: AssetBundle. A bundle is a folder, or a zip file, of plain files addressed by their
// project path ("Assets/Resources/..."); an asset is read the way Resources.Load reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> mFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle CreateFromFile(string path)
        {
            if (Directory.Exists(path))
            {
                var bundle = new AssetBundle { name = Path.GetFileName(path) };
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    bundle.mFiles[Path.GetRelativePath(path, file).Replace('\\', '/')] = File.ReadAllBytes(file);
                }
                return bundle;
            }
            return File.Exists(path) ? CreateFromMemoryImmediate(File.ReadAllBytes(path)) : null;
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            var bundle = new AssetBundle();
            using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (entry.FullName.EndsWith("/")) continue;
                    using (var stream = entry.Open())
                    {
                        var data = new MemoryStream();
                        stream.CopyTo(data);
                        bundle.mFiles[entry.FullName] = data.ToArray();
                    }
                }
            }
            return bundle;
        }

        public Object Load(string name)
        {
            return mFiles.TryGetValue(name, out byte[] bytes) ? Resources.ReadAsset(name, bytes) : null;
        }

        /// <summary>
        /// The unloadAllLoadedObjects argument is ignored, so objects already loaded from the
        /// bundle stay; Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            mFiles.Clear();
            DestroyNow();
        }
    }
}
