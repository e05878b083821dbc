/*
 * An interface element with an Animator that is played by code, such as the shop's quantity
 * arrows that flash "Pressed": SetAnimation clears pending triggers and fires the new one.
 */
using Code.Utils;

namespace Code.Game.Behaviours
{
    public class AnimatedBehaviour : JMMonoBehaviour
    {
        public new void SetAnimation(string trigger)
        {
            ResetTriggers();
            base.SetAnimation(trigger);
        }
    }
}
