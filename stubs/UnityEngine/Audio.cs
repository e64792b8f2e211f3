// Engine stand-in: audio. Clips are blank placeholders; sources and the listener keep their state and
// play nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        bool mPlaying;
        bool mPaused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return mPlaying && !mPaused && !AudioListener.pause; } }

        public void Play() { mPlaying = true; mPaused = false; }
        public void Stop() { mPlaying = false; mPaused = false; }
        public void Pause() { mPaused = true; }
        public void UnPause() { mPaused = false; }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
