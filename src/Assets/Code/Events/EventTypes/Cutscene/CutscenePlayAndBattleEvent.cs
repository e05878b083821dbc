/*
 * Wraps a CutsceneAndBattleBehaviour in a game event. The constructor stores the given reference
 * unchanged and does not check it for null.
 */
using Code.Game.Behaviours;

namespace Assets.Code.Events.EventTypes.Cutscene
{
    public class CutscenePlayAndBattleEvent : global::Code.Events.GameEvent
    {
        public CutsceneAndBattleBehaviour CutsceneAndBattleBehaviour;

        public CutscenePlayAndBattleEvent(CutsceneAndBattleBehaviour cutsceneAndBattleBehaviour)
        {
            CutsceneAndBattleBehaviour = cutsceneAndBattleBehaviour;
        }
    }
}
