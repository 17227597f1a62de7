// Stand-in for the Unity engine: AudioSource, AudioSettings and AudioConfiguration, only the
// members the project calls. Nothing is heard: a source keeps its play state and position,
// which advance with game time.
namespace UnityEngine
{
    /// <summary>The audio output settings.</summary>
    public struct AudioConfiguration
    {
        public int dspBufferSize;
        public int sampleRate;
    }

    public static class AudioSettings
    {
        internal static readonly AudioConfiguration Default = new AudioConfiguration { dspBufferSize = 1024, sampleRate = 48000 };
        private static AudioConfiguration configuration = Default;

        public static AudioConfiguration GetConfiguration()
        {
            return configuration;
        }

        /// <summary>Applies the configuration; true when it was taken.</summary>
        public static bool Reset(AudioConfiguration config)
        {
            configuration = config;
            return true;
        }
    }

    /// <summary>
    /// Plays its clip: the position advances with <see cref="Time.time"/> while playing, and the
    /// source stops (position back to 0) at the clip's end. The state is brought up to date
    /// whenever it is read.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip currentClip;
        private bool playing;
        private bool paused;
        private float position;
        private float playStartTime;
        private float currentVolume = 1f;

        /// <summary>Setting a clip stops the source.</summary>
        public AudioClip clip
        {
            get { return currentClip; }
            set
            {
                Stop();
                currentClip = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return playing;
            }
        }

        /// <summary>Playback position in seconds; setting it seeks.</summary>
        public float time
        {
            get
            {
                Advance();
                return position;
            }
            set
            {
                Advance();
                position = value;
                playStartTime = Time.time;
            }
        }

        /// <summary>0 to 1.</summary>
        public float volume
        {
            get { return currentVolume; }
            set { currentVolume = Mathf.Clamp01(value); }
        }

        public bool mute { get; set; }

        /// <summary>Plays from the current position; a playing source starts over, a paused one resumes.</summary>
        public void Play()
        {
            Advance();
            if (paused)
            {
                UnPause();
                return;
            }
            if (playing) position = 0f;
            if (currentClip == null || !isActiveAndEnabled) return;
            playing = true;
            playStartTime = Time.time;
        }

        public void Pause()
        {
            Advance();
            if (!playing) return;
            playing = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            playing = true;
            playStartTime = Time.time;
        }

        /// <summary>Stops and goes back to the start.</summary>
        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
        }

        /// <summary>As in the engine, a disabled source stops.</summary>
        private void OnDisable()
        {
            Stop();
        }

        /// <summary>Moves the position on by the game time since the last update; at the clip's end the source stops.</summary>
        private void Advance()
        {
            if (!playing) return;
            position += Time.time - playStartTime;
            playStartTime = Time.time;
            if (position >= currentClip.length) Stop();
        }
    }
}
