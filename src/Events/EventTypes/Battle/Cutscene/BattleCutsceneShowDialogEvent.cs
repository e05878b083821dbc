/*
 * Carries one Dialog from a battle cutscene to its receiver, stored by reference as given.
 */
using Code.Game.Battle.Cutscene.CutsceneActions;

namespace Code.Events.EventTypes.Battle.Cutscene
{
    public class BattleCutsceneShowDialogEvent : GameEvent
    {
        public Dialog Dialog;

        public BattleCutsceneShowDialogEvent(Dialog dialog)
        {
            Dialog = dialog;
        }
    }
}
