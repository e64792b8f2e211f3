namespace Zenmetor.SoundManager.Internals
{
    public interface ISoundManagerConfiguration
    {
        float musicVolume { get; }

        float effectsVolume { get; }

        /// <summary>
        /// Null when no effect of that name is configured.
        /// </summary>
        SoundEffectConfiguration GetEffect(string name);
    }
}
