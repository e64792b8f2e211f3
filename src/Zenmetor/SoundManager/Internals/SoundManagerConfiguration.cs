/*
 * Parses the sound XML once, in the constructor, into an effect table keyed by name and two global
 * volumes. The sound manager then reads them through the interface. If the reader reports a
 * problem, the constructor returns early. The table then stays empty, both volumes stay at 1, and
 * GetEffect gives null for every name.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Zenmetor.SoundManager.Internals
{
    /// <summary>
    /// The sound configuration, read through the resource loader from an XML asset:
    /// &lt;soundmanager musicVolume="1" effectsVolume="1"&gt;
    ///     &lt;effect name="screen_swipe" clip="Assets/Resources/Audio/UI/Swipe.wav" volume="0.8" loop="false" music="false"/&gt;
    /// &lt;/soundmanager&gt;
    /// </summary>
    public class SoundManagerConfiguration : ISoundManagerConfiguration
    {
        private Dictionary<string, SoundEffectConfiguration> _effects = new Dictionary<string, SoundEffectConfiguration>();
        private float _musicVolume = 1f;
        private float _effectsVolume = 1f;

        public SoundManagerConfiguration(string configPath, IResourceLoader resourceLoader)
        {
            // The loaded object is cast with as, so a missing asset, or one of another type,
            // reaches the reader as a null TextAsset.
            HdXmlReader reader = new HdXmlReader(resourceLoader.Load(configPath, typeof(TextAsset)) as TextAsset, configPath);
            if (!reader.IsOkay)
            {
                return;
            }

            XmlNode root = reader.GetDoc().DocumentElement;
            // An absent attribute means full volume.
            _musicVolume = HdXmlUtils.GetFloat(root, "musicVolume", 1f);
            _effectsVolume = HdXmlUtils.GetFloat(root, "effectsVolume", 1f);

            foreach (XmlNode node in root.SelectNodes("effect"))
            {
                SoundEffectConfiguration effect = new SoundEffectConfiguration();
                effect.name = HdXmlUtils.GetString(node, "name");
                effect.clipPath = HdXmlUtils.GetString(node, "clip");
                effect.volume = HdXmlUtils.GetFloat(node, "volume", 1f);
                effect.loop = HdXmlUtils.GetBool(node, "loop", false);
                effect.music = HdXmlUtils.GetBool(node, "music", false);
                // The indexer assignment means an effect that repeats an earlier name replaces it
                // instead of throwing.
                _effects[effect.name] = effect;
            }
        }

        public float musicVolume { get { return _musicVolume; } }

        public float effectsVolume { get { return _effectsVolume; } }

        public SoundEffectConfiguration GetEffect(string name)
        {
            SoundEffectConfiguration effect;
            return _effects.TryGetValue(name, out effect) ? effect : null;
        }
    }
}
