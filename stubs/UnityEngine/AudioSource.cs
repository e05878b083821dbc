// Stand-in for UnityEngine.AudioSource and AudioClip: no sound is made. A clip is an art asset with a
// name and a length ({"name": "menu", "length": 95} in the JSON); a source keeps its clip and volume and
// plays in the frame loop's time: a clip stops after its length unless it loops, one-shots are kept
// while they last, and a source set to play on awake starts when it comes alive with a clip.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>Seconds; 0 where no length is known.</summary>
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> all = new List<AudioSource>();

        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float position;
        [System.NonSerialized] private bool wasAlive;
        [System.NonSerialized] private readonly List<(AudioClip clip, float volume, float left)> oneShots = new List<(AudioClip, float, float)>();

        internal AudioSource()
        {
            all.Add(this);
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.RenderHooks.Add(Step);
            Engine.ResetHooks.Add(all.Clear);
        }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>Seconds into the clip.</summary>
        public float time => playing ? position : 0f;

        public bool isPlaying => playing || oneShots.Count > 0;

        public void Play()
        {
            if (!Alive()) return;
            playing = clip != null;
            position = 0f;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
            oneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !Alive()) return;
            oneShots.Add((clip, volumeScale, clip.length));
        }

        private bool Alive()
        {
            if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
            return isActiveAndEnabled;
        }

        /// <summary>The sources in the loaded scenes and their one-shots now playing, for the host to print.</summary>
        internal static IEnumerable<AudioSource> All => all.Where(s => !s.destroyed);

        internal bool PlayingClip => playing;

        internal IEnumerable<(AudioClip clip, float volume)> OneShots => oneShots.Select(o => (o.clip, o.volume));

        // Once a frame: sources that came alive start if set to play on awake, those that went stop, and
        // the playing ones move on by the frame's time.
        private static void Step()
        {
            all.RemoveAll(s => s.destroyed);
            float dt = Time.unscaledDeltaTime;
            foreach (var s in all.ToArray())
            {
                bool alive = s.isActiveAndEnabled;
                if (alive && !s.wasAlive && s.playOnAwake && s.clip != null) s.Play();
                else if (!alive && s.wasAlive) s.Stop();
                s.wasAlive = alive;
                if (!alive) continue;

                for (int i = s.oneShots.Count - 1; i >= 0; i--)
                {
                    var o = s.oneShots[i];
                    if (o.left - dt <= 0) s.oneShots.RemoveAt(i);
                    else s.oneShots[i] = (o.clip, o.volume, o.left - dt);
                }

                if (!s.playing) continue;
                if (s.clip == null) { s.Stop(); continue; }
                s.position += dt;
                float length = s.clip.length;
                if (s.position < length) continue;
                if (s.loop) s.position = length > 0 ? s.position % length : 0f;
                else s.playing = false;
            }
        }
    }
}
