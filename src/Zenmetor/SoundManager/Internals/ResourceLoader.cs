/*
 * Loads sound assets for the sound manager through asset bundles and tracks one bundle handle per
 * requested path. Load always goes through LoadWithAssetBundles, which releases any handle left
 * from an earlier load of the same path, turns the asset path into a lower-case bundle path and
 * asks BundleManager for an audio asset. ReleaseHandle lets callers free a handle later. A
 * separate helper maps an asset path to a Resources.Load path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Zenmetor.SoundManager.Internals
{
    public class ResourceLoader : IResourceLoader
    {
        #region Fields

        private const char _separator = '/';
        private const char _extensionSepartor = '.';

        private const string _resourcesDir = "Resources";

        /// <summary>
        /// Keyed by the caller's original path, not the lower-cased bundle path, so ReleaseHandle
        /// must be given the same string that Load received.
        /// </summary>
        private Dictionary<string, BundleHandle> _bundleHandles;

        #endregion // Fields

        #region Constructors

        public ResourceLoader()
        {
            _bundleHandles = new Dictionary<string, BundleHandle>();
        }

        #endregion // Constructors

        #region IResourceLoader implementation

        public UnityEngine.Object Load(String path)
        {
            return Load(path, null);
        }

        public UnityEngine.Object Load(String path, Type type)
        {
            return LoadWithAssetBundles(path, type);
        }
        
        public void ReleaseHandle(string path)
        {
            if (_bundleHandles.ContainsKey(path))
            {
                _bundleHandles[path].Release();
                _bundleHandles.Remove(path);
            }
        }

        #endregion

        #region Private Global

        #region AssetBundles

        private UnityEngine.Object LoadWithAssetBundles(String path, Type type)
        {
            UnityEngine.Object resource = null;

            // Loading a path again first releases its previous handle; without the removal,
            // Dictionary.Add below would throw on the duplicate key.
            if (_bundleHandles.ContainsKey(path))
            {
                _bundleHandles[path].Release();
                _bundleHandles.Remove(path);
            }

            // convert path to lower case and trim off assets/resources/
            string newPath = path.ToLower().Replace("assets/resources/", string.Empty);

            // create handle
            BundleHandle handle = new BundleHandle(path);
            _bundleHandles.Add(path, handle);

            // Lower-casing runs before Replace, so the prefix is stripped whatever its case:
            // Assets/Resources/Sfx/Hit.wav becomes sfx/hit.wav. The asset is always requested as
            // audio; the type argument is not passed on.
            resource = BundleManager.Instance.LoadAsset(newPath, handle, BundleJob.AssetType.Audio);

            HdDebug.Assert(resource != null);

            return resource;
        }

        #endregion

        #region Resources

        private UnityEngine.Object LoadWithResources(String path, Type type)
        {
            UnityEngine.Object resource = null;

            if (type == null)
            {
                resource = Resources.Load(GetResourcePathFromAssetPath(path));
            }
            else
            {
                resource = Resources.Load(GetResourcePathFromAssetPath(path), type);
            }

            return resource;
        }

        /// <summary>
        /// Keeps the folders after the first Resources segment and drops the extension; e.g.
        /// Assets/Resources/Audio/boom.wav gives Audio/boom. The match is case-sensitive, and a
        /// later Resources segment is kept as an ordinary folder.
        /// </summary>
        private string GetResourcePathFromAssetPath(String path)
        {
            string result = null;
            StringBuilder resourcesPath = null;

            string[] split = path.Split(_separator);

            string filenameWithExtension = split[split.Length - 1];

            for (int i = 0; i < split.Length - 1; ++i)
            {
                if (split[i] == _resourcesDir && resourcesPath == null)
                {
                    resourcesPath = new StringBuilder();
                }
                else if (resourcesPath != null)
                {
                    resourcesPath.Append(split[i]).Append(_separator);
                }
            }

            // Null is returned when no Resources folder appears before the file name.
            if (resourcesPath != null)
            {
                // The file name must contain a dot: LastIndexOf returns -1 otherwise, and
                // Substring rejects a negative length.
                int lastIndexOfExtensionSeparator = filenameWithExtension.LastIndexOf(_extensionSepartor);
                resourcesPath.Append(filenameWithExtension.Substring(0, lastIndexOfExtensionSeparator));
                
                result = resourcesPath.ToString();
            }

            return result;
        }

        #endregion

        #endregion
    }
}
