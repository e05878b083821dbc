/*
 * Base of the game's behaviours. It carries a global event bus keyed by the exact type of the event
 * (Raise, AddListener, RemoveListener) and a bus of its own that other objects listen to
 * (AddLocalListener, RaiseLocalEvent). Listeners run at once, in the order they were added; one
 * added during a call waits for the next event, one removed is not called again. The listeners of
 * a destroyed object are dropped. It also holds the animation, selection and coroutine helpers the
 * scripts share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Code.Utils
{
    public class JMMonoBehaviour : MonoBehaviour
    {
        private class Listener
        {
            public Delegate Handler;
            public Action<GameEvent> Call;
            public Object Owner;
            public bool Removed;
        }

        private static readonly Dictionary<Type, List<Listener>> globalListeners = new Dictionary<Type, List<Listener>>();

        private readonly Dictionary<Type, List<Listener>> localListeners = new Dictionary<Type, List<Listener>>();
        private readonly List<JMMonoBehaviour> localBusesListenedTo = new List<JMMonoBehaviour>();
        private readonly Dictionary<string, ParallelCoroutineRunInfo> parallelCoroutines = new Dictionary<string, ParallelCoroutineRunInfo>();

        [SerializeField]
        private Animator animator;

        /// <summary>Frames to wait for an animation before giving up.</summary>
        public int animationTimeoutLimit = 120;

        /// <summary>The assigned Animator, else this object's own.</summary>
        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponent<Animator>();
                }
                return animator;
            }
            set { animator = value; }
        }

        #region Events

        public void Raise(GameEvent gameEvent)
        {
            RaiseGlobal(gameEvent);
        }

        internal static void RaiseGlobal(GameEvent gameEvent)
        {
            if (globalListeners.TryGetValue(gameEvent.GetType(), out var listeners))
            {
                dispatch(listeners, gameEvent);
            }
        }

        public void AddListener<T>(Action<T> handler) where T : GameEvent
        {
            add(globalListeners, handler, this);
        }

        public void RemoveListener<T>(Action<T> handler) where T : GameEvent
        {
            if (globalListeners.TryGetValue(typeof(T), out var listeners))
            {
                var listener = listeners.FirstOrDefault(l => !l.Removed && Equals(l.Handler, handler));
                if (listener != null)
                {
                    listener.Removed = true;
                }
            }
        }

        /// <summary>Listens to this object's own events; the handler's object owns the listener.</summary>
        public void AddLocalListener<T>(Action<T> handler) where T : GameEvent
        {
            var owner = handler.Target as JMMonoBehaviour ?? this;
            add(localListeners, handler, owner);
            if (owner != this && !owner.localBusesListenedTo.Contains(this))
            {
                owner.localBusesListenedTo.Add(this);
            }
        }

        public void RaiseLocalEvent(GameEvent gameEvent)
        {
            if (localListeners.TryGetValue(gameEvent.GetType(), out var listeners))
            {
                dispatch(listeners, gameEvent);
            }
        }

        private static void add<T>(Dictionary<Type, List<Listener>> table, Action<T> handler, Object owner) where T : GameEvent
        {
            if (!table.TryGetValue(typeof(T), out var listeners))
            {
                listeners = new List<Listener>();
                table[typeof(T)] = listeners;
            }
            listeners.Add(new Listener { Handler = handler, Call = e => handler((T)e), Owner = owner });
        }

        private static void dispatch(List<Listener> listeners, GameEvent gameEvent)
        {
            listeners.RemoveAll(l => l.Removed || l.Owner == null);
            foreach (var listener in listeners.ToArray())
            {
                if (!listener.Removed && listener.Owner != null)
                {
                    listener.Call(gameEvent);
                }
            }
        }

        private void dropListenersOwnedBy(Dictionary<Type, List<Listener>> table)
        {
            foreach (var listeners in table.Values)
            {
                foreach (var listener in listeners)
                {
                    if (ReferenceEquals(listener.Owner, this))
                    {
                        listener.Removed = true;
                    }
                }
            }
        }

        public virtual void OnDestroy()
        {
            dropListenersOwnedBy(globalListeners);
            foreach (var bus in localBusesListenedTo)
            {
                dropListenersOwnedBy(bus.localListeners);
            }
            localBusesListenedTo.Clear();
            localListeners.Clear();
        }

        #endregion

        #region Animation

        public void SetAnimation(string trigger)
        {
            Animator.SetTrigger(trigger);
        }

        public void SetAnimation(GameObject target, string trigger)
        {
            target.GetComponent<Animator>().SetTrigger(trigger);
        }

        public void ResetTriggers()
        {
            foreach (var parameter in Animator.parameters)
            {
                if (parameter.type == AnimatorControllerParameterType.Trigger)
                {
                    Animator.ResetTrigger(parameter.name);
                }
            }
        }

        public bool HasAnimation(string trigger)
        {
            return Animator.parameters.Any(p => p.name == trigger);
        }

        /// <summary>Length in seconds of the clip of that name, 0 when there is none.</summary>
        public float GetAnimationTime(string clipName)
        {
            var clip = Animator.runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == clipName);
            return clip != null ? clip.length : 0f;
        }

        /// <summary>
        /// Sets the trigger (with none, lets a trigger set this frame take effect), then waits until
        /// the state has played to its end or been left, the Animator is gone, or
        /// animationTimeoutLimit frames have passed.
        /// </summary>
        public IEnumerator WaitForAnimation(string animationName = null)
        {
            if (animationName != null)
            {
                SetAnimation(animationName);
            }
            else
            {
                yield return null;
            }

            bool entered = false;
            for (int waited = 0; waited < animationTimeoutLimit && Animator != null; waited++)
            {
                var state = Animator.GetCurrentAnimatorStateInfo(0);
                if (animationName == null || state.IsName(animationName))
                {
                    entered = true;
                    if (state.normalizedTime >= 1f)
                    {
                        yield break;
                    }
                }
                else if (entered)
                {
                    yield break;
                }
                yield return null;
            }
        }

        #endregion

        #region Selection

        public IEnumerator WaitOneFrameToSelect(Selectable selectable)
        {
            yield return null;
            select(selectable);
        }

        public IEnumerator WaitOneFrameToSelectFirstChildSelectable(GameObject container)
        {
            yield return null;
            select(container.GetComponentInChildren<Selectable>());
        }

        private static void select(Selectable selectable)
        {
            if (selectable != null)
            {
                EventSystem.current.SetSelectedGameObject(selectable.gameObject);
            }
        }

        #endregion

        #region Helpers

        /// <summary>Maps value from the range inMin..inMax onto outMin..outMax.</summary>
        public float ScaleNumber(float inMin, float inMax, float outMin, float outMax, float value)
        {
            return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
        }

        public bool VectorIsWithinRange(Vector3 a, Vector3 b, float range)
        {
            return Vector3.Distance(a, b) <= range;
        }

        /// <summary>
        /// Starts the coroutine and counts it under the key: every call with the same key returns
        /// the same handle while any of them still runs, so a caller waits for Count to reach 0.
        /// </summary>
        public ParallelCoroutineRunInfo RunParallelCoroutine(IEnumerator coroutine, string key)
        {
            if (!parallelCoroutines.TryGetValue(key, out var runInfo))
            {
                runInfo = new ParallelCoroutineRunInfo();
                parallelCoroutines[key] = runInfo;
            }
            runInfo.Count++;
            StartCoroutine(runParallelCoroutine(coroutine, key, runInfo));
            return runInfo;
        }

        private IEnumerator runParallelCoroutine(IEnumerator coroutine, string key, ParallelCoroutineRunInfo runInfo)
        {
            yield return coroutine;
            runInfo.Count--;
            if (runInfo.Count == 0 && parallelCoroutines.TryGetValue(key, out var current) && current == runInfo)
            {
                parallelCoroutines.Remove(key);
            }
        }

        #endregion
    }

    public class ParallelCoroutineRunInfo
    {
        public int Count;
    }
}
