// Stand-in for UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0>. An event holds the calls set
// in the inspector (persistent: a target object, a method name and an optional fixed argument, called by
// reflection, copied with the object by Instantiate so that a copy calls the copy) and then the listeners
// added at run time (delegates, never copied).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Object = UnityEngine.Object;

namespace UnityEngine.Events
{
    /// <summary>
    /// Each Invoke looks up a persistent call's method by name and parameter count, on the target's
    /// type and then its base types. A call with no fixed argument falls back to a method taking no
    /// parameters when none takes the event's argument. A fixed argument kept as text is parsed to
    /// the parameter's type in the invariant culture. What a call throws is rethrown as it was
    /// thrown, which ends the Invoke before the later calls and listeners.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public Object objectArgument;
        public string argument;

        internal void Invoke(object[] eventArgs)
        {
            if (target == null) return;
            MethodInfo method;
            object[] args;
            if (hasArgument)
            {
                method = Find(target.GetType(), methodName, 1);
                args = new[] { objectArgument != null ? objectArgument : Convert(argument, method?.GetParameters()[0].ParameterType) };
            }
            else
            {
                method = Find(target.GetType(), methodName, eventArgs.Length);
                args = eventArgs;
                if (method == null && eventArgs.Length > 0)
                {
                    method = Find(target.GetType(), methodName, 0);
                    args = Array.Empty<object>();
                }
            }
            if (method == null)
            {
                Debug.LogError($"Invalid method {methodName} on {target} for a UnityEvent call");
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static MethodInfo Find(Type type, string name, int argCount)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethod);
                if (m != null) return m;
            }
            return null;
        }

        private static object Convert(string value, Type type)
        {
            if (type == null || type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        [NonSerialized] private List<Delegate> listeners;

        /// <summary>Adds a call as the inspector sets it: the method of that name on the target, given the
        /// event's argument (or none), or a fixed argument when one is given.</summary>
        internal void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall
            {
                target = target,
                methodName = methodName,
                hasArgument = argument != null,
                objectArgument = argument as Object,
                argument = argument is Object ? null : System.Convert.ToString(argument, CultureInfo.InvariantCulture)
            });
        }

        protected void AddDelegate(Delegate call)
        {
            if (call == null) return;
            (listeners ??= new List<Delegate>()).Add(call);
        }

        protected void RemoveDelegate(Delegate call) => listeners?.RemoveAll(d => d.Equals(call));

        protected void InvokeAll(object[] args, Action<Delegate> callListener)
        {
            foreach (var call in persistentCalls.ToArray()) call.Invoke(args);
            if (listeners == null) return;
            foreach (var listener in listeners.ToArray()) callListener(listener);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke() => InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
