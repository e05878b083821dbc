// Stand-in for Unity's Animator family: Animator, RuntimeAnimatorController, AnimatorControllerParameter,
// AnimatorStateInfo and AnimationEvent. No clips or blending: an animator keeps its parameters and the
// current state of its base layer. At its update (after Update, as Unity's animators run) a set trigger
// takes it to the state of the trigger's name, and Play to the state named; a state's normalized time is
// its time over its length and goes past 1 once it has played (a state of unknown length is at 1 when
// entered); a state's animation events (a function name at a time) call that function (given an
// AnimationEvent if it takes one) on the scripts of the animator's object as its time passes them, and its
// constant curves set their properties when it is entered. When it is enabled again, or given another
// controller, it starts over from the default state with its parameters cleared.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash => Animator.StringToHash(name);
    }

    /// <summary>An animator controller asset, known by name. What it holds is described by the host or by the
    /// JSON that names it: {"name": "Dialog", "parameters": [{"name": "Show", "type": "Trigger"}],
    /// "states": [{"name": "Hidden"}, {"name": "Show", "length": 0.5}]}.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }

        /// <summary>Stand-in: its parameters; none listed means it takes any parameter.</summary>
        public List<AnimatorControllerParameter> Parameters = new List<AnimatorControllerParameter>();

        /// <summary>Stand-in: the states of its base layer, the first being the default state; none listed means
        /// each trigger leads to a state of its own name, of unknown length.</summary>
        public List<State> States = new List<State>();

        public class State
        {
            public string name = "";
            /// <summary>Seconds; 0 where unknown.</summary>
            public float length;
            /// <summary>Animation events: the function called at that time (seconds) into the state, with its float parameter.</summary>
            public List<(float time, string function, float floatParameter)> events = new List<(float, string, float)>();
            /// <summary>Constant curves of the state's clip: on entering the state, the property of that name on the
            /// first component having it, of the object at the path under the animator's ("" its own), takes the value.</summary>
            public List<(string path, string property, object value)> curves = new List<(string, string, object)>();
        }

        /// <summary>One clip a state, of the state's name and length.</summary>
        public AnimationClip[] animationClips => States.Select(s => new AnimationClip { name = s.name, length = s.length }).ToArray();

        internal bool HasParameter(int hash) => Parameters.Count == 0 || Parameters.Any(p => p.nameHash == hash);

        internal bool HasState(int hash) => States.Count == 0 || States.Any(s => Animator.StringToHash(s.name) == hash);

        internal float Length(int hash) => States.FirstOrDefault(s => Animator.StringToHash(s.name) == hash)?.length ?? 0;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int hash, float normalizedTime, float length)
        {
            shortNameHash = hash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int shortNameHash { get; }
        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name) =>
            Animator.StringToHash(name) == shortNameHash
            || name.StartsWith("Base Layer.", StringComparison.Ordinal) && Animator.StringToHash(name.Substring(11)) == shortNameHash;
    }

    public class AnimationEvent
    {
        public float floatParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class Animator : Behaviour
    {
        private static readonly List<Animator> all = new List<Animator>();
        private static readonly RuntimeAnimatorController undescribed = new RuntimeAnimatorController();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.TweenHooks.Add(UpdateAll);
            Engine.ResetHooks.Add(all.Clear);
        }

        internal Animator() => all.Add(this);

        private RuntimeAnimatorController controller;
        public float speed { get; set; } = 1f;

        // The running state, never copied: a copy starts from its default state.
        private readonly Dictionary<int, float> values = new Dictionary<int, float>();
        private readonly List<int> triggers = new List<int>();
        [NonSerialized] private bool playing;
        [NonSerialized] private int stateHash;
        [NonSerialized] private float stateTime;
        [NonSerialized] private float stateLength;
        [NonSerialized] private int? playHash;
        [NonSerialized] private float playTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                if (controller == value) return;
                controller = value;
                playing = false;
            }
        }

        public AnimatorControllerParameter[] parameters => controller != null ? controller.Parameters.ToArray() : new AnimatorControllerParameter[0];

        /// <summary>A stable hash of a name, as parameters and states are known by.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "")
            {
                h ^= c;
                h *= 16777619;
            }
            return (int)h;
        }

        // The controller in use: a missing one behaves as one that was never described.
        private RuntimeAnimatorController Controller => controller != null ? controller : undescribed;

        // Whether the animator plays now; on being enabled again it starts over.
        private bool Playing()
        {
            if (!isActiveAndEnabled)
            {
                playing = false;
                return false;
            }
            if (!playing)
            {
                playing = true;
                values.Clear();
                triggers.Clear();
                playHash = null;
                var first = Controller.States.FirstOrDefault();
                Enter(first != null ? StringToHash(first.name) : 0, 0);
            }
            return true;
        }

        private void Enter(int hash, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (hash == stateHash) return;
                normalizedTime = 0;
            }
            stateHash = hash;
            stateLength = Controller.Length(hash);
            stateTime = normalizedTime * stateLength;
            foreach (var (path, property, value) in Controller.States.FirstOrDefault(s => StringToHash(s.name) == hash)?.curves ?? new List<(string, string, object)>())
            {
                var target = path == "" ? transform : transform.Find(path);
                var c = target?.GetComponents<Component>().FirstOrDefault(x => x.GetType().GetProperty(property) != null);
                c?.GetType().GetProperty(property).SetValue(c, value);
            }
        }

        private static void UpdateAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToArray()) a.Step(Time.deltaTime * a.speed);
        }

        private void Step(float dt)
        {
            if (!Playing()) return;
            stateTime += dt;
            var state = Controller.States.FirstOrDefault(s => StringToHash(s.name) == stateHash);
            foreach (var e in state?.events ?? new List<(float, string, float)>())
            {
                if (e.time <= stateTime - dt || e.time > stateTime) continue;
                foreach (var script in GetComponents<MonoBehaviour>()) LifeCycle.Invoke(script, e.function, new AnimationEvent { floatParameter = e.floatParameter });
            }
            if (playHash.HasValue)
            {
                Enter(playHash.Value, playTime);
                playHash = null;
                return;
            }
            foreach (var t in triggers)
            {
                if (!Controller.HasState(t)) continue;
                triggers.Remove(t);
                Enter(t, 0);
                return;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!Playing()) return default;
            return new AnimatorStateInfo(stateHash, stateLength > 0 ? stateTime / stateLength : 1f, stateLength);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        /// <summary>Goes to the state at the next update; hash 0 is the current state.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!Playing()) return;
            if (stateNameHash == 0) stateNameHash = playHash ?? stateHash;
            if (!Controller.HasState(stateNameHash)) return;
            playHash = stateNameHash;
            playTime = normalizedTime;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            if (Playing() && Controller.HasParameter(id) && !triggers.Contains(id)) triggers.Add(id);
        }

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void ResetTrigger(int id)
        {
            if (Playing()) triggers.Remove(id);
        }

        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name);

        private void Set(string name, float value)
        {
            int id = StringToHash(name);
            if (Playing() && Controller.HasParameter(id)) values[id] = value;
        }

        private float Get(string name) => Playing() && values.TryGetValue(StringToHash(name), out var v) ? v : 0;
    }
}
