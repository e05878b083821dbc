/*
 * A cutscene trigger that also holds the enemy names, battle backdrop set and battle cutscene
 * data. It raises a CutscenePlayAndBattleEvent carrying itself instead of the plain cutscene
 * event.
 */
using Assets.Code.Events.EventTypes.Cutscene;
using Code.Events.EventTypes.Cutscene;
using Code.Game.Battle.Cutscene;
using Code.Game.ScriptableObjects.Battle;

namespace Code.Game.Behaviours
{
    public class CutsceneAndBattleBehaviour : CutsceneBehaviour
    {
        public EnemyNames         EnemyNames;
        public BattleBackdropSet  BattleBackdropSet;
        public BattleCutsceneData BattleCutsceneData;


        public override void RaiseEvent()
        {
            Raise(new CutscenePlayAndBattleEvent(this));
        }
    }
}
