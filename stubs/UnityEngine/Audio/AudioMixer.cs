// Stand-in for UnityEngine.Audio.AudioMixer: an asset that keeps the values of its exposed parameters
// (set by the scripts or, e.g. {"name": "Master", "parameters": {"MusicVolume": -80}}, by the JSON).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        internal AudioMixer() { }

        internal Dictionary<string, float> parameters { get; set; } = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
