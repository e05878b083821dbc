/*
 * Adds health and magic to the player's character sheet from the session, then completes
 * immediately.
 */
using Code.Game.Session;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Character {
    public class CharacterIncreaseHealthAndMagic : BaseCutsceneAction {
        [Range(0, 10000)]
        public int Health;

        [Range(0, 10000)]
        public int Magic;
		
        public override void PerformAction() {

            // Range only limits the inspector slider; values of zero or below skip the increment.
            if (Health > 0) {
                SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.IncrementHealth(Health);
            }

            if (Magic > 0) {
                SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.IncrementMagic(Magic);
            }
            
            Complete = true;
        }
    }
}
