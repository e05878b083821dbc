/*
 * Base software menu action: it may be applied only when the player's current magic is at least
 * the attached software's mana cost, and applying it does nothing unless a subclass overrides it.
 */
using Code.Game.Session;
using Code.Utils;

namespace Code.Game.Character.Equipment.Software.SoftwareMenuActions
{
    public class BaseSoftwareMenuAction : JMMonoBehaviour
    {
        public BaseSoftware Software;

        public virtual bool CanApplyAction()
        {
            return SessionManager.Instance.SessionData.PlayerCharacterSheet.Magic >= Software.ManaCost;
        }

        public virtual void ApplyAction()
        {
        }
    }
}
