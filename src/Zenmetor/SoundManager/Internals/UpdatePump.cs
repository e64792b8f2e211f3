using UnityEngine;
using System;


namespace Zenmetor.SoundManager.Internals
{
    public static class UpdatePump
    {
        private static IUpdatePump _instance = null;

        /// <summary>
        /// Created lazily on first access. Its GameObject survives scene loads, so subscribers keep
        /// getting updates across levels. First access must be on Unity's main thread.
        /// </summary>
        public static IUpdatePump Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Create a new empty gameObject that will live for the app duration and that will not be destroyed when the scene changes
                    GameObject instance = new GameObject("ZZZ_MessagePump");
                    UnityEngine.Object.DontDestroyOnLoad(instance);
                    _instance = instance.AddComponent<UpdatePumpBehaviour>();
                }

                return _instance;
            }
        }
    }
}
