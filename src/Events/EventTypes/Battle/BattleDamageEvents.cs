/*
 * Plain data events for battle hit feedback: a camera flash with a colour, a duration and a number
 * of flashes, a damage event with a duration, and an empty BattleDamageEndEvent that carries
 * nothing but its type.
 */
using UnityEngine;

namespace Code.Events.EventTypes.Battle
{
    public class BattleCameraFlashEvent : GameEvent
    {
        public Color Color;
        public float Duration;
        /// <summary>
        /// A count kept apart from Duration; the constructor stores both as given, without checks.
        /// </summary>
        public int Flashes;

        public BattleCameraFlashEvent(Color color, float duration, int flashes)
        {
            Color = color;
            Duration = duration;
            Flashes = flashes;
        }
    }

    /// <summary>A hit lands; the interface flashes for Duration seconds.</summary>
    public class BattleDamageEvent : GameEvent
    {
        public float Duration;

        public BattleDamageEvent(float duration)
        {
            Duration = duration;
        }
    }

    public class BattleDamageEndEvent : GameEvent
    {
    }
}
