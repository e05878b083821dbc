/*
 * Base of the game's data assets. JmGuid names the asset for saves; it is read from the asset's
 * file, and made new when empty. Instantiate copies keep it, so an asset and its copies count as
 * equal (Equals, GetHashCode, == and !=) when both have one.
 */
using System;
using Code.Events;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Code.Utils
{
    public class JMScriptableObject : ScriptableObject
    {
        public string JmGuid;

        private void Awake()
        {
            if (string.IsNullOrEmpty(JmGuid))
            {
                JmGuid = Guid.NewGuid().ToString();
            }
        }

        public void Raise(GameEvent gameEvent)
        {
            JMMonoBehaviour.RaiseGlobal(gameEvent);
        }

        public override bool Equals(object other)
        {
            return other is JMScriptableObject asset ? this == asset : base.Equals(other);
        }

        public override int GetHashCode()
        {
            return string.IsNullOrEmpty(JmGuid) ? base.GetHashCode() : JmGuid.GetHashCode();
        }

        public static bool operator ==(JMScriptableObject a, JMScriptableObject b)
        {
            Object x = a, y = b;
            if (x == null || y == null)
            {
                return x == y;
            }
            if (string.IsNullOrEmpty(a.JmGuid) || string.IsNullOrEmpty(b.JmGuid))
            {
                return ReferenceEquals(a, b);
            }
            return a.JmGuid == b.JmGuid;
        }

        public static bool operator !=(JMScriptableObject a, JMScriptableObject b)
        {
            return !(a == b);
        }
    }
}
