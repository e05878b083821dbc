/*
 * Turns a trigger volume into a random encounter area. While the player stays inside and moves
 * during gameplay, each physics step rolls against WorldController's DangerCounter. A miss raises
 * the counter; a hit resets it and raises a BattleStartEvent with a weighted pick from EnemyNames.
 * The area also drives the danger icon through ShowDangerIconEvent and can show the encounter
 * tutorial on entry.
 */
using Code.Events.EventTypes.Battle;
using Code.Events.EventTypes.Gui;
using Code.Game.Battle.Cutscene;
using Code.Game.Entities;
using Code.Game.Gui;
using Code.Game.ScriptableObjects.Battle;
using Code.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Code.Game.Behaviours
{
    [System.Serializable]
    public class RandomBattleBehaviour : JMMonoBehaviour
    {
        [Tooltip("Lower values are more dangerous")]
        [Range(500, 2048)] public int EncounterValue = 500;
        [Tooltip("Lower values are more dangerous")]
        [Range(256, 512)] public int MaxRandomNumber = 256;
        public List<EnemyNames> EnemyNames;
        public BattleBackdropSet BattleBackdropSet;

        public BattleCutsceneData BattleCutsceneData;

        /// <summary>
        /// Matches the top of EncounterValue's range, so the counter increase per miss is at least
        /// 1.
        /// </summary>
        private float maxEncounterValue = 2048;

        public void OnTriggerEnter(Collider col)
        {
            PlayerEntity playerEntity = col.GetComponent<PlayerEntity>();
            if (playerEntity != null && WorldController.Instance.WorldState == WorldState.Gameplay && WorldGuiManager.Instance != null)
            {
                if (Session.SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowEncounterTutorial)
                {
                    Debug.Log("Trigger", this);
                    playerEntity.SetIdle();
                    WorldGuiManager.Instance.ShowEncounterTutorial();
                }
            }
        }

        public void OnTriggerStay(Collider col)
        {
            PlayerEntity playerEntity = col.GetComponent<PlayerEntity>();
            if (playerEntity != null && WorldController.Instance != null)
            {
                // Stealth hides the icon; otherwise it shows unless a battle is starting or
                // running.
                if (WorldController.Instance.IsStealthEnabled)
                {
                    Raise(new ShowDangerIconEvent(false));
                }
                else if (WorldController.Instance.WorldState != WorldState.BattleInitiate && WorldController.Instance.WorldState != WorldState.Battle)
                {
                    Raise(new ShowDangerIconEvent(true));
                }

                playerEntity.IsInEncounterArea = true;
                if (playerEntity.IsMoving && !WorldController.Instance.IsStealthEnabled && WorldController.Instance.WorldState == WorldState.Gameplay)
                {
                    // Rolls on every physics step the player moves inside the area, not once per
                    // entry.
                    rollBattle();
                }
                
                // Debug builds can force a battle with key 8.
                if (Debug.isDebugBuild && UnityEngine.Input.GetKeyUp("8"))
                {
                    if (WorldController.Instance.WorldState != WorldState.BattleInitiate && WorldController.Instance.WorldState != WorldState.Battle)
                    {
                        initiateBattle();
                    }
                }
            }
        }

        public void OnTriggerExit(Collider col)
        {
            PlayerEntity playerEntity = col.GetComponent<PlayerEntity>();
            if (playerEntity != null)
            {
                playerEntity.IsInEncounterArea = false;
            }

            // Hides the icon whichever collider leaves.
            Raise(new ShowDangerIconEvent(false));
        }

        void OnDrawGizmos()
        {
            var cubeCollider = GetComponent<BoxCollider>();

            Gizmos.color = Color.magenta;
            Vector3 colliderScale = new Vector3(cubeCollider.size.x * transform.lossyScale.x, cubeCollider.size.y * transform.lossyScale.y, cubeCollider.size.z * transform.lossyScale.z);
            Gizmos.DrawWireCube(transform.TransformPoint(cubeCollider.center), colliderScale);
        }

        private void rollBattle()
        {
            // A battle starts when the roll is below DangerCounter / MaxRandomNumber, truncated.
            // Integer Random.Range excludes its upper bound, so the roll runs from 0 to
            // MaxRandomNumber − 2. E.g. MaxRandomNumber 256 and DangerCounter 512 give a threshold
            // of 2, so rolls 0 or 1 start a battle. Below 256 the threshold is 0 and no roll hits.
            int randomRoll = Random.Range(0, MaxRandomNumber - 1);
            if (randomRoll < System.Math.Truncate((WorldController.Instance.DangerCounter * 1f / MaxRandomNumber)))
            {
                initiateBattle();
            }
            else
            {
                // A lower EncounterValue builds danger faster: 500 adds 4 per miss (2048 / 500
                // truncated), while 2048 adds 1.
                int counterIncrease = (int)System.Math.Truncate(maxEncounterValue / EncounterValue);
                WorldController.Instance.DangerCounter += counterIncrease;
            }
        }

        private void initiateBattle()
        {
            // Weighted pick: with weights 3 and 1 the roll is 0–3; 0–2 selects the first entry,
            // while 3 subtracts 3 and selects the second.
            int totalWeight = EnemyNames.Sum(e => e.Weight);
            int randomWeight = Random.Range(0, totalWeight);
            EnemyNames selectedEnemy = null;
            foreach (var enemy in EnemyNames)
            {
                if (randomWeight < enemy.Weight)
                {
                    selectedEnemy = enemy;
                    break;
                }
                else
                {
                    randomWeight -= enemy.Weight;
                }
            }

            // Resetting here makes the next encounter build up from zero danger again.
            WorldController.Instance.DangerCounter = 0;
            Raise(new BattleStartEvent(selectedEnemy.Enemies, BattleBackdropSet, BattleCutsceneData));
        }
    }
}
