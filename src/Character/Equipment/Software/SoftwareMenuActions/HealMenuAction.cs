/*
 * Heals the player with software from a menu. It is allowed only when the base mana check passes
 * and health is below maximum. Applying it spends the mana, adds the computed heal and raises
 * progress updates so the magic and health bars show the new values.
 */
using Code.Events.EventTypes.Gui;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Character.Equipment.Software.SoftwareMenuActions
{
    public class HealMenuAction : BaseSoftwareMenuAction
    {
        public override bool CanApplyAction()
        {
            var baseCanApplyAction = base.CanApplyAction();
            if (!baseCanApplyAction)
            {
                return false;
            }

            return SessionManager.Instance.SessionData.PlayerCharacterSheet.Health <
                SessionManager.Instance.SessionData.PlayerCharacterSheet.HealthMax;
        }

        public override void ApplyAction()
        {
            var playerCharacter = SessionManager.Instance.SessionData.PlayerCharacterSheet;
            var spellDamage = playerCharacter.GetMagicAttack();
            var playerLevel = playerCharacter.BaseStats.Level;
            var magicDefence = playerCharacter.GetMagicDefense();
            var magicDamageDefensiveFactor = GameController.Instance.GlobalValues.MaximumSpirit * 2;
            // Example: magic attack 10, level 2, MaximumSpirit 50 (factor 100), magic defence 20,
            // Power 1.5 gives (10 + 20) * 80 / 100 * 1.5 = 36; defence equal to the factor heals
            // nothing.
            var healthHealed = (int)System.Math.Truncate((spellDamage + (playerLevel * spellDamage)) *
                (magicDamageDefensiveFactor - magicDefence) / magicDamageDefensiveFactor * Software.Power);

            // Mana is not checked again here, so callers are expected to call CanApplyAction
            // first.
            playerCharacter.DecrementMagic(Software.ManaCost);
            playerCharacter.IncrementHealth(healthHealed);
            Debug.Log(healthHealed);
            
            // Raised after both changes so the events carry the post-heal magic and health.
            Raise(new ProgressUpdateEvent(ProgressBarType.Magic, 100,
                playerCharacter.MagicMax, playerCharacter.Magic,
                false));
            
            Raise(new ProgressUpdateEvent(ProgressBarType.Health, 100,
                playerCharacter.HealthMax, playerCharacter.Health, false));
        }
    }
}
