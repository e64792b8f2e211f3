namespace Zenmetor.SoundManager.Internals
{
    /// <summary>
    /// One effect of the sound configuration: its clip, volume, looping and whether it is music.
    /// </summary>
    public class SoundEffectConfiguration
    {
        public string name;
        public string clipPath;
        public float volume = 1f;
        public bool loop;
        public bool music;
    }
}
