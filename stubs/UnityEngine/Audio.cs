// Stand-in for the Unity engine's audio: AudioClip, AudioSource and AudioMixer. Nothing is heard; a source
// plays for its clip's length on the engine clock and reports it through isPlaying.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Clips are made by the start (there are no sound files): a name and a length in seconds.
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        float endsAt = -1;
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;

        public bool isPlaying => endsAt >= 0 && isActiveAndEnabled && (loop || EngineLoop.time < endsAt);

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null) return;
            endsAt = EngineLoop.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
        }

        public void Stop() { endsAt = -1; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
