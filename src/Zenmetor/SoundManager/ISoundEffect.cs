using System;

namespace Zenmetor.SoundManager
{
    /// <summary>
    /// A configured sound. Play fires it once; SpawnInstance gives a sound that is played and stopped
    /// at will. Disposing the effect does not stop what it already plays.
    /// </summary>
    public interface ISoundEffect : IDisposable
    {
        void Play();

        ISoundEffectInstance SpawnInstance();
    }
}
