// Stand-in for the Unity engine's audio module (UnityEngine.AudioModule) as the game's scripts use it: sources
// and mixers keep their values and a source knows whether its clip is still playing; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // A clip plays in real time, faster or slower with the pitch, from Play() to its end; a looping one until Stop().
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;

        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool isPlaying =>
            _playing && m_Clip != null && (m_Loop || (Time.unscaledTime - _startedAt) * Mathf.Abs(m_Pitch) < m_Clip.length);

        public void Play()
        {
            _playing = m_Clip != null;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() => _playing = false;
    }
}

namespace UnityEngine.Audio
{
    // Exposed parameters keep the values set on them.
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }
}
