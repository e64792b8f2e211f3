/*
 * Turns configured effects into AudioSources and keeps their volumes in step. GetEffect wraps a
 * configuration in a light SoundEffect. Its Play reuses one cached instance for each effect name,
 * while SpawnInstance makes a new instance that the caller owns and disposes. Every instance
 * registers in the manager's list, so ApplyVolumes reaches it whenever the music volume or the
 * faded system volume changes. OnUpdate, hooked to the update pump in the constructor, moves fades
 * along frame by frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenmetor.SoundManager.Internals
{
    /// <summary>
    /// The sound manager: effects by name from the configuration, with their clips loaded through the
    /// resource loader once and kept; each sound plays on an AudioSource under one object that lives
    /// for the app. Music sources follow VolumeMusic, the others the configured effects volume.
    /// Pausing fades the whole system out, then pauses the audio listener; resuming undoes both.
    /// </summary>
    public class SoundManagerImplementation : ISoundManager
    {
        #region Private Global

        private ISoundManagerConfiguration _configuration;
        private IResourceLoader _resourceLoader;
        /// <summary>
        /// Clips by path, loaded once each. A failed load is cached as null too, so it is not tried
        /// again.
        /// </summary>
        private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Every live instance. Instances add themselves in their constructor, and Dispose removes
        /// them.
        /// </summary>
        private List<SoundEffectInstance> _instances = new List<SoundEffectInstance>();
        /// <summary>
        /// One instance per effect name for Play. Nothing here removes these, so they last as long
        /// as the manager.
        /// </summary>
        private Dictionary<string, SoundEffectInstance> _oneShots = new Dictionary<string, SoundEffectInstance>();
        private GameObject _root;
        private float _volumeMusic;
        /// <summary>
        /// A fade factor from 0 to 1 that multiplies every volume. It moves toward the target at
        /// _fadeSpeed units per second, and a speed of 0 means it jumps.
        /// </summary>
        private float _systemVolume = 1f;
        private float _systemVolumeTarget = 1f;
        private float _fadeSpeed;
        private ScheduledAction _pauseAction = new ScheduledAction();

        #endregion // Private Global

        public SoundManagerImplementation(ISoundManagerConfiguration configuration, IResourceLoader resourceLoader)
        {
            _configuration = configuration;
            _resourceLoader = resourceLoader;
            _volumeMusic = configuration.musicVolume;

            // Each instance's object is a child of this root. DontDestroyOnLoad keeps the root,
            // and so the sounds, alive across scene loads.
            _root = new GameObject("ZZZ_SoundManager");
            Object.DontDestroyOnLoad(_root);
            UpdatePump.Instance.updateEvent.AddHandler(OnUpdate);
        }

        #region ISoundManager implementation

        public ISoundEffect GetEffect(string name)
        {
            SoundEffectConfiguration config = _configuration.GetEffect(name);
            // Each call gives a new wrapper, but wrappers for the same name share one one-shot
            // instance.
            return config == null ? null : new SoundEffect(this, config);
        }

        public float VolumeMusic
        {
            get { return _volumeMusic; }
            set
            {
                _volumeMusic = value;
                // Music and effect instances alike get their volume again at once, because
                // VolumeOf works each one out from scratch.
                ApplyVolumes();
            }
        }

        public void PauseSoundSystem(float fadeTime)
        {
            // The fade to silence starts first. The listener pause is scheduled for when that fade
            // ends, so a fadeTime of 0.5 pauses after half a second at volume 0.
            FadeTo(0f, fadeTime);
            _pauseAction.Schedule(fadeTime, args => AudioListener.pause = true, null);
        }

        public void ResumeSoundSystem(float fadeTime)
        {
            // The pause action is scheduled again with no callback before the listener is
            // unpaused. The fade up then starts from the current system volume, which may be
            // partway through a fade out.
            _pauseAction.Schedule(0f, null, null);
            AudioListener.pause = false;
            FadeTo(1f, fadeTime);
        }

        #endregion

        #region Private Methods

        private void FadeTo(float target, float fadeTime)
        {
            _systemVolumeTarget = target;
            // A fadeTime of 0 or less jumps straight to the target. Otherwise the whole 0..1 range
            // takes fadeTime: 0.5 s gives a speed of 2 per second, so a fade from 0.6 to 0 takes
            // 0.3 s.
            _fadeSpeed = fadeTime > 0f ? 1f / fadeTime : 0f;
            if (_fadeSpeed == 0f)
            {
                _systemVolume = target;
                ApplyVolumes();
            }
        }

        private void OnUpdate()
        {
            // This runs only while a timed fade is unfinished. MoveTowards stops exactly on the
            // target, which ends the updates. Time.deltaTime is scaled time, so a time scale of 0
            // stalls the fade.
            if (_systemVolume != _systemVolumeTarget && _fadeSpeed > 0f)
            {
                _systemVolume = Mathf.MoveTowards(_systemVolume, _systemVolumeTarget, _fadeSpeed * Time.deltaTime);
                ApplyVolumes();
            }
        }

        private void ApplyVolumes()
        {
            foreach (SoundEffectInstance instance in _instances)
            {
                instance.ApplyVolume();
            }
        }

        private float VolumeOf(SoundEffectConfiguration config)
        {
            // The volume is the product of three factors. An effect volume of 0.8, an effects
            // volume of 1 and a system volume halfway through a fade give 0.4.
            return config.volume * (config.music ? _volumeMusic : _configuration.effectsVolume) * _systemVolume;
        }

        // Each effect has one source for its one-shot plays, restarted by each Play.
        private void PlayOneShot(SoundEffectConfiguration config)
        {
            SoundEffectInstance instance;
            // The instance is created on the first Play of a name. It sits in the instance list
            // like any other, so it follows volume changes.
            if (!_oneShots.TryGetValue(config.name, out instance))
            {
                instance = new SoundEffectInstance(this, config);
                _oneShots.Add(config.name, instance);
            }
            instance.Play();
        }

        private AudioClip GetClip(string path)
        {
            AudioClip clip;
            if (!_clips.TryGetValue(path, out clip))
            {
                // A missing asset, or one of another type, gives null here. The AudioSource then
                // has no clip.
                clip = _resourceLoader.Load(path, typeof(AudioClip)) as AudioClip;
                _clips.Add(path, clip);
            }
            return clip;
        }

        #endregion

        #region Private Class

        private class SoundEffect : ISoundEffect
        {
            private SoundManagerImplementation _manager;
            private SoundEffectConfiguration _config;

            public SoundEffect(SoundManagerImplementation manager, SoundEffectConfiguration config)
            {
                _manager = manager;
                _config = config;
            }

            public void Play()
            {
                _manager.PlayOneShot(_config);
            }

            public ISoundEffectInstance SpawnInstance()
            {
                return new SoundEffectInstance(_manager, _config);
            }

            /// <summary>
            /// There is nothing to release here. The wrapper owns no source, and its one-shot
            /// instance belongs to the manager.
            /// </summary>
            public void Dispose()
            {
            }
        }

        private class SoundEffectInstance : ISoundEffectInstance
        {
            private SoundManagerImplementation _manager;
            private SoundEffectConfiguration _config;
            private AudioSource _source;

            public SoundEffectInstance(SoundManagerImplementation manager, SoundEffectConfiguration config)
            {
                _manager = manager;
                _config = config;

                // Each instance gets its own child object under the root, named after the effect.
                GameObject sound = new GameObject(config.name);
                sound.transform.parent = manager._root.transform;
                _source = sound.AddComponent<AudioSource>();
                _source.clip = manager.GetClip(config.clipPath);
                _source.loop = config.loop;
                // The volume is set before the instance registers, so it starts correct.
                // Registering lets later ApplyVolumes calls reach it.
                ApplyVolume();
                manager._instances.Add(this);
            }

            public void ApplyVolume()
            {
                _source.volume = _manager.VolumeOf(_config);
            }

            public void Play()
            {
                _source.Play();
            }

            public void Stop()
            {
                _source.Stop();
            }

            /// <summary>
            /// Changes looping for this instance only. The configuration's value was applied in the
            /// constructor.
            /// </summary>
            public bool loop
            {
                get { return _source.loop; }
                set { _source.loop = value; }
            }

            public void Dispose()
            {
                _source.Stop();
                // Taking the instance off the list keeps ApplyVolumes away from the source whose
                // object is destroyed next.
                _manager._instances.Remove(this);
                Object.Destroy(_source.gameObject);
            }
        }

        #endregion
    }
}
