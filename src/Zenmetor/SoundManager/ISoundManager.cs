namespace Zenmetor.SoundManager
{
    /// <summary>
    /// The sound system: effects by name, the music volume, and pausing all sound.
    /// </summary>
    public interface ISoundManager
    {
        /// <summary>
        /// Null when no effect of that name is configured.
        /// </summary>
        ISoundEffect GetEffect(string name);

        float VolumeMusic { get; set; }

        void PauseSoundSystem(float fadeTime);

        void ResumeSoundSystem(float fadeTime);
    }
}
