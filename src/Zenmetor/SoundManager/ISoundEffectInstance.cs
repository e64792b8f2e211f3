using System;

namespace Zenmetor.SoundManager
{
    /// <summary>
    /// One playing copy of an effect; Dispose stops it and lets it go.
    /// </summary>
    public interface ISoundEffectInstance : IDisposable
    {
        void Play();

        void Stop();

        // Whether it plays again from the start when it ends; the effect's configuration sets it first.
        bool loop { get; set; }
    }
}
