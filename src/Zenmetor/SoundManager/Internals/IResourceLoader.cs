/*
 * Loads Unity assets by path, optionally of a given type, and releases a path's handle.
 */
using System;

namespace Zenmetor.SoundManager.Internals
{
    public interface IResourceLoader
    {
        UnityEngine.Object Load(String path);

        UnityEngine.Object Load(String path, Type type);

        void ReleaseHandle(string path);
    }
}
