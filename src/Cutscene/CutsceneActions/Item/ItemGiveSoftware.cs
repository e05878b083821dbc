/*
 * Gives the player a piece of software, either as bonus software or into the deck's available
 * list, adding an instantiated copy. It then either raises a receive-software dialog event,
 * leaving Complete unset, or completes at once.
 */
using System.Linq;
using Code.Events.EventTypes.Cutscene;
using Code.Game.Character.Equipment.Software;
using Code.Game.Session;
using Code.Utils;

namespace Code.Game.Cutscene.CutsceneActions.Item {
    public class ItemGiveSoftware : BaseCutsceneAction {
        public bool ShowDialog = true;
        public BaseSoftware Software;
        public bool IsBonusSoftware;

        public override void PerformAction() {
            if (IsBonusSoftware) {
                // Bonus software is matched by JmGuid. The ! uses Unity's object truth test, so a
                // copy is added when no match is found.
                if (!SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BonusSoftware
                    .FirstOrDefault(s => s.JmGuid == Software.JmGuid))
                {
                    SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BonusSoftware.Add(Instantiate(Software));
                }
            }
            else {
                // Check if we already have this piece of software, otherwise add it
                if (!SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableSoftware.Contains(Software))
                    SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableSoftware.Add(Instantiate(Software));
            }

            if (ShowDialog) {
                Raise(new CutsceneShowReceiveSoftwareDialog(this));
                return;
            }

            Complete = true;
        }
    }
}
