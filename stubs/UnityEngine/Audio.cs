// Stand-in for Unity's sound (UnityEngine, UnityEngine.Audio): nothing is heard; what plays is
// printed as "sound CLIP" and a stop as "stop CLIP". Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { Host.Print("sound " + clip); }
        public void Stop() { Host.Print("stop " + clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { Host.Print("sound " + clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Host.Print("sound " + clip); }
    }

    public class AudioLowPassFilter : Behaviour { }

    public enum AudioReverbPreset { Bathroom, Underwater }

    public class AudioReverbZone : Behaviour
    {
        public AudioReverbPreset reverbPreset;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
