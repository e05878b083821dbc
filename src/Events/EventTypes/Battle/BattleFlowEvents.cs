/*
 * Events that carry a battle from start to end. BattleStartEvent bundles what a battle needs:
 * enemy prefabs, a backdrop set and cutscene data. The empty ready and win events carry nothing
 * but their type, and BattleEndEvent reports the outcome as a flag.
 */
using System.Collections.Generic;
using Code.Game.Battle.Cutscene;
using Code.Game.ScriptableObjects.Battle;
using UnityEngine;

namespace Code.Events.EventTypes.Battle
{
    /// <summary>Starts a battle against the given enemy prefabs.</summary>
    public class BattleStartEvent : GameEvent
    {
        /// <summary>
        /// Despite its name, this list holds GameObjects, not names; the constructor keeps the
        /// caller's list reference, so later changes to that list show through.
        /// </summary>
        public List<GameObject> EnemyNames;
        public BattleBackdropSet BattleBackdropSet;
        public BattleCutsceneData BattleCutsceneData;

        public BattleStartEvent(List<GameObject> enemyNames, BattleBackdropSet battleBackdropSet, BattleCutsceneData battleCutsceneData)
        {
            EnemyNames = enemyNames;
            BattleBackdropSet = battleBackdropSet;
            BattleCutsceneData = battleCutsceneData;
        }
    }

    /// <summary>The battle scene has loaded and waits to be given its enemies.</summary>
    public class BattleReadyEvent : GameEvent
    {
    }

    public class BattleWinEvent : GameEvent
    {
    }

    public class BattleEndEvent : GameEvent
    {
        /// <summary>
        /// True for a won battle; BattleWinEvent carries no such flag.
        /// </summary>
        public bool Win;

        public BattleEndEvent(bool win)
        {
            Win = win;
        }
    }
}
