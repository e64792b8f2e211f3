/*
 * Provides static access to the sound manager and starts it up. Init builds a configuration from a
 * config path and a resource loader, then creates the implementation that Instance returns.
 * StartLoadingMainAudioBundles loads the sound manager's config bundle and a fixed list of audio
 * bundles asynchronously, and calls Init once the config bundle has loaded.
 */
using UnityEngine;
using System.Collections.Generic;

using Zenmetor.SoundManager.Internals;

namespace Zenmetor.SoundManager
{
    public static class SoundManager
    {
        public const string SOUND_MANAGER_CONFIG_PATH = "BundleData/SoundManager/Config.asset";

        // Singleton
        private static SoundManagerImplementation _instance;

        private static Dictionary<string, BundleHandle> _bundleHandles;
        private static BundleHandle _configBundle = null;

        public static ISoundManager Instance
        {
            get { return _instance; }
        }    

        public static void Init()
        {
            Init(SOUND_MANAGER_CONFIG_PATH, new ResourceLoader());            
        }

        public static void Init(string configPath, IResourceLoader resourceLoader)
        {
            ISoundManagerConfiguration soundManagerConfiguration = new SoundManagerConfiguration(configPath, resourceLoader);

            _instance = new SoundManagerImplementation(soundManagerConfiguration, resourceLoader);
        }

        /// <summary>
        /// After this Instance returns null until Init runs again; the bundle handles are left as
        /// they are.
        /// </summary>
        public static void Shutdown() 
        {
            _instance = null;
        }

        public static void StartLoadingMainAudioBundles()
        {
            // Both assertions expect the fields to be null, so this method is meant to run at most
            // once.
            HdDebug.Assert(_configBundle == null);
            _configBundle = new BundleHandle("configAudio");
            
            // Instance stays null until this bundle finishes loading, when
            // OnAudioConfigBundlesLoaded calls Init with the default config path.
            BundleManager.Instance.LoadBundleAsync("soundmanager",
                                                   OnAudioConfigBundlesLoaded, 
                                                   _configBundle,
                                                   BundleJob.AssetType.Audio);
            
            HdDebug.Assert(_bundleHandles == null);

            _bundleHandles = new Dictionary<string, BundleHandle>();
            
            string[] bundles =
            {
                "audio_menu_ui",
                "audio_menu_stingers"
            };
            
            for (int i = 0; i < bundles.Length; ++i)
            {
                BundleHandle handle = new BundleHandle(bundles[i]);
                
                BundleManager.Instance.LoadBundleAsync(bundles[i],
                                                       OnAudioBundlesLoaded, 
                                                       handle,
                                                       BundleJob.AssetType.Audio);
                
                // Handles are kept by bundle name; this class never releases them, and the
                // completion callback does nothing.
                _bundleHandles.Add(bundles[i], handle);
            }
        }

        private static void OnAudioConfigBundlesLoaded(string bundleName)
        {
            Init();
        }
        
        private static void OnAudioBundlesLoaded(string bundleName)
        {
        }
    }
}
