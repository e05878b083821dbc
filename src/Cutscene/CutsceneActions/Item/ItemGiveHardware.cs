/*
 * Adds a hardware item to the player's deck if it is not already there. It then either raises a
 * receive-hardware dialog event or completes at once.
 */
using System.Linq;
using Code.Events.EventTypes.Cutscene;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Session;
using Code.Utils;

namespace Code.Game.Cutscene.CutsceneActions.Item {
    public class ItemGiveHardware : BaseCutsceneAction {
        public bool ShowDialog=true;
        public BaseHardware Hardware;
        
        public override void PerformAction() {
            // Check if we already have this piece of hardware, otherwise add it
            if(!SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableHardware.Contains(Hardware))
            SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableHardware.Add(Hardware);

            if (ShowDialog) {
                // This path returns without setting Complete.
                Raise(new CutsceneShowReceiveHardwareDialog(this));
                return;
            }
            
            Complete = true;
            
        }
    }
}
