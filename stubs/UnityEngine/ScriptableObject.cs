// Stand-in for UnityEngine.ScriptableObject: a data asset, loaded from the JSON assets or made in code.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)StandIn.Copier.NewInstance(type);
            StandIn.LifeCycle.Invoke(so, "Awake", null);
            StandIn.LifeCycle.Invoke(so, "OnEnable", null);
            return so;
        }
    }
}
