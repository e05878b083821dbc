/*
 * Requests a camera shake and notes its end. CameraShakeEvent holds the strength, duration,
 * vibration count, randomness and fade flag, built either from loose values or from a
 * CameraShakeParameters.
 */
using Code.Game.CameraUtils;

namespace Code.Events.EventTypes
{
    public class CameraShakeEvent : GameEvent
    {
        public float Amount;
        public float Duration;
        public int Vibration;
        public float Randomness;
        public bool Fade;

        public CameraShakeEvent(float amount, float duration, int vibration, float randomness, bool fade)
        {
            Amount = amount;
            Duration = duration;
            Vibration = vibration;
            Randomness = randomness;
            Fade = fade;
        }

        /// <summary>
        /// Copies each value out of parameters through the first constructor, so later changes to
        /// that object don't reach the event.
        /// </summary>
        public CameraShakeEvent(CameraShakeParameters parameters)
            : this(parameters.Amount, parameters.Duration, parameters.Vibration, parameters.Randomness, parameters.Fade)
        {
        }
    }

    public class CameraShakeEndEvent : GameEvent
    {
    }
}
