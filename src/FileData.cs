using System;
using System.Collections.Generic;

public class FileData
{
    public FileData(string path, Action<FileData> onComplete)
    {
        this.Path = path;
        this.OnCompleteActions = new List<Action<FileData>>();
        // A null callback is not stored, so the list may start empty; more callbacks can be added
        // later through the list.
        if (onComplete != null)
        {
            this.OnCompleteActions.Add(onComplete);
        }
    }

    /// <summary>
    /// Only stored here; nothing in this class sets or reads it.
    /// </summary>
    public bool Exists { get; set; }

    public string Path { get; set; }

    /// <summary>
    /// This can be used to store the ID of the container the file is stored in.
    /// </summary>
    public string ContainerID { get; set; }

    public byte[] Data { get; set; }

    public List<Action<FileData>> OnCompleteActions { get; private set; }
}
