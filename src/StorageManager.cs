using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using Zenmetor.StorageManagerInternals;

/// <summary>
/// Keeps saves under the persistent data path, each in two copies with a check file: a save
/// overwrites the older copy, and a load takes the newest copy whose data still matches its hash.
/// </summary>
public static class StorageManager
{
    public static string PersistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    public static void Save(string name, byte[] data)
    {
        StorageManagerImplementation.SaveFileInfo[] infos = StorageManagerImplementation.ReadSaveFileInfo(Path.Combine(PersistentDataPath, name));
        string target = infos[infos.Length - 1].filepath;
        StorageManagerImplementation.WriteFile(target, data);
        StorageManagerImplementation.WriteSaveFileInfo(new StorageManagerImplementation.SaveFileInfo(target, SHA256.HashData(data), infos[0].count + 1));
    }

    /// <summary>
    /// Null when no copy is whole.
    /// </summary>
    public static byte[] Load(string name)
    {
        foreach (StorageManagerImplementation.SaveFileInfo info in StorageManagerImplementation.ReadSaveFileInfo(Path.Combine(PersistentDataPath, name)))
        {
            if (info.loaded && File.Exists(info.filepath))
            {
                byte[] data = StorageManagerImplementation.ReadFile(info.filepath);
                if (SHA256.HashData(data).SequenceEqual(info.hash))
                {
                    return data;
                }
            }
        }
        return null;
    }
}
