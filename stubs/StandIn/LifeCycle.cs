// Part of the stand-in engine: finds and calls a script's message methods (Awake, Start, Update,
// OnTriggerEnter...) by name, whatever their access, and logs what they throw as Unity does.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class LifeCycle
    {
        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> cache =
            new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        private static MethodInfo Find(Type type, string name, int args)
        {
            return cache.GetOrAdd((type, name, args), key =>
            {
                for (var t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == key.Item2 && m.GetParameters().Length == key.Item3 && !m.IsGenericMethod) return m;
                    }
                }
                return null;
            });
        }

        public static bool Has(object target, string name, int args = 0) => Find(target.GetType(), name, args) != null;

        /// <summary>Calls the method if the script has it; an exception is logged and the frame goes on.</summary>
        public static object Invoke(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? null : Find(target.GetType(), name, 0));
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        public static void Report(Exception e)
        {
            Engine.Errors.Add(e);
            Debug.LogException(e);
        }
    }
}
