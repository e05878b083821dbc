/*
 * An animated picture in the interface, such as a dialog portrait: SetAnimation fires a trigger on
 * its Animator after clearing any trigger still pending from before, so that only the latest
 * request plays.
 */
using Code.Utils;

namespace Code.Game.Gui.Behaviours
{
    public class BasicAnimation : JMMonoBehaviour
    {
        public new void SetAnimation(string trigger)
        {
            ResetTriggers();
            base.SetAnimation(trigger);
        }
    }
}
