/*
 * Spawns enemy prefabs into evenly spaced slots across a UI panel and registers their actors with
 * BattleController. Each prefab goes under a new anchor object at its slot, and its actors get
 * fresh copies of their character sheets, actions built from software slots, status effects,
 * timers and GUI icons. Slot numbers are kept in EnemyIndex components; an enemy added mid-battle
 * can only take a slot held by dead enemies, and RelayoutEnemyPositions recomputes anchor
 * positions from those numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Battle.Actions.EnemyAI.Basic;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle
{
    public class BattleEnemyController : JMMonoBehaviour
    {
        public Transform EnemiesGameObject;
        public RectTransform EnemyPositionPanel;
        public List<GameObject> Enemies;
        /// <summary>
        /// Number of slots the panel is divided into; set by SpawnEnemies and left unchanged by
        /// SpawnNewEnemy, so reused slots keep their spacing.
        /// </summary>
        public int EnemyCount;

        /// <summary>
        /// Base sorting order; later slots draw behind earlier ones.
        /// </summary>
        private int startingSortOrder = 100;

        public List<GameObject> SpawnEnemies(List<GameObject> enemyList)
        {
            EnemyCount = enemyList.Count;
            for (var i = 0; i < enemyList.Count; i++)
            {
                instantiateEnemy(enemyList[i], i, GetXPosition(EnemyCount, i), EnemyPositionPanel.position.y);
            }

            return Enemies;
        }

        /// <summary>
        /// Returns null when no dead slot is free.
        /// </summary>
        public GameObject SpawnNewEnemy(GameObject prefabToSpawn)
        {
            var index = GetAvailableEnemyIndex();
            if (index != -1)
            {
                return instantiateEnemy(
                    prefabToSpawn, index, GetXPosition(EnemyCount, index), EnemyPositionPanel.position.y);
            }

            return null;
        }

        /// <summary>
        /// Expects each actor's parent to carry the EnemyIndex and its grandparent to be the
        /// position anchor, which is the layout instantiateEnemy builds for an actor directly under
        /// the prefab root.
        /// </summary>
        public void RelayoutEnemyPositions(List<Actor> enemies)
        {
            foreach (var enemy in enemies)
            {
                var actorParent = enemy.GetComponent<Transform>().parent;
                var actorIndex = actorParent.GetComponent<EnemyIndex>();
                var position = new Vector2(GetXPosition(EnemyCount, actorIndex.Index), EnemyPositionPanel.position.y);
                var offset = enemy.GetComponent<ActorPositionOffset>();
                if (offset != null)
                {
                    // The offset is subtracted here as it is at spawn time.
                    position.x -= offset.Offset.x;
                    position.y -= offset.Offset.y;
                }
                //Update it's actor parent
                enemy.GetComponent<Transform>().parent.parent.localPosition =
                    new Vector3(Mathf.Floor(position.x), Mathf.Floor(position.y), 10);
            }
        }

        /// <summary>
        /// Takes the slots of dead enemies, drops any still held by a living one, such as a
        /// two-actor prefab with one survivor, and returns the first left, or -1; dead {0, 2} with
        /// alive {2} returns 0.
        /// </summary>
        public int GetAvailableEnemyIndex()
        {
            var deadEnemies = BattleController.Instance.GetDeadEnemies();
            var aliveEnemies = BattleController.Instance.GetAliveEnemies();
            var availableIndexes = new List<int>();
            var deadIndexes = new List<int>();
            var aliveIndexes = new List<int>();
            foreach (var deadEnemy in deadEnemies)
            {
                var actorIndex = deadEnemy.GetComponentInParent<EnemyIndex>();
                deadIndexes.Add(actorIndex.Index);
            }

            foreach (var enemy in aliveEnemies)
            {
                var actorIndex = enemy.GetComponentInParent<EnemyIndex>();
                aliveIndexes.Add(actorIndex.Index);
            }

            availableIndexes = deadIndexes.Except(aliveIndexes).ToList();
            if (availableIndexes.Count > 0)
            {
                return availableIndexes[0];
            }

            return -1;
        }

        private GameObject instantiateEnemy(GameObject prefab, int index, float x, float y)
        {
            //Instantiate the actors
            var spawnedEnemyContainer = Instantiate(prefab);
            // The prefab's offset shifts its anchor so the visible sprite lines up with the slot.
            var offset = spawnedEnemyContainer.GetComponent<ActorPositionOffset>();
            if (offset != null)
            {
                x -= offset.Offset.x;
                y -= offset.Offset.y;
            }

            // Reuses an EnemyIndex already on the prefab or adds one, then records the slot.
            var spawnedEnemyIndex = spawnedEnemyContainer.GetComponent<EnemyIndex>() ?? spawnedEnemyContainer.AddComponent<EnemyIndex>();
            spawnedEnemyIndex.Index = index;

            //Create and position the container for the actor at the correct index position
            var spawnedEnemyActorContainer = new GameObject();
            spawnedEnemyActorContainer.name = "EnemyPositionAnchor" + index;
            spawnedEnemyActorContainer.transform.parent = EnemiesGameObject;
            spawnedEnemyActorContainer.transform.localPosition = new Vector3(Mathf.Floor(x), Mathf.Floor(y), 10); ;

            //Parent the new enemy to the positioning container
            var spawnedEnemyContainerTransform = spawnedEnemyContainer.GetComponent<Transform>();
            spawnedEnemyContainerTransform.parent = spawnedEnemyActorContainer.transform;
            spawnedEnemyContainerTransform.localPosition = Vector3.zero;
            spawnedEnemyContainerTransform.SetSiblingIndex(index);

            var actors = spawnedEnemyContainer.GetComponentsInChildren<Actor>();

            var timers = new List<BattleTimer>();

            var k = 0;
            foreach (var actor in actors)
            {
                //Give the enemy copies of character sheets so damage taken doesn't stack across encounters
                var spawnedCharacter = (EnemyCharacter) Instantiate(actor.CharacterSheet);
                actor.CharacterSheet = spawnedCharacter;
                actor.StatusManager.CharacterSheet = spawnedCharacter;

                // Actor indexes are one-based: slot 0 gives 1.
                actor.Index = index + 1;

                actor.gameObject.transform.localScale = Vector3.one;

                // Actions are rebuilt from the copied sheet's software slots, skipping empty ones.
                actor.Actions.Clear();
                foreach (EnemySoftware software in spawnedCharacter.SoftwareSlots)
                {
                    if (software != null)
                    {
                        Actions.ActionFactory.CreateAction(actor, software);
                    }
                }

                foreach (StatusEffectType statusEffect in spawnedCharacter.StatusEffectTypes)
                {
                    StatusEffectFactory.AddStatusEffectToActor(actor, statusEffect);
                }
                
                var spriteRenderer = actor.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    // Slot 2, second actor (k 1) gives 100 - 20 + 5 = 85, so later slots sit
                    // behind and later actors within one prefab draw in front.
                    spriteRenderer.sortingOrder = startingSortOrder - (index*10) + (k*5);
                }
                actor.InitializeTimers(BattleController.Instance.BattleSpeed, BattleController.Instance.NormalSpeed);
                timers.Add(actor.TurnTimer);
                BattleController.Instance.BattleGuiManager.AddStatusEffectIconsToActor(actor);
                BattleController.Instance.BattleGuiManager.InitializeSelectIcon(actor);
                BattleController.Instance.EnemyActors.Add(actor);
                // Actors with a NullAi component are listed as enemies but not as alive, and are
                // deactivated.
                if (actor.GetComponent<NullAi>() == null)
                {
                    BattleController.Instance.AliveEnemyActors.Add(actor);
                }
                else
                {
                    actor.gameObject.SetActive(false);
                }

                k++;
            }

            // The turn timers of all this prefab's actors are handed over together once every
            // actor is set up.
            BattleController.Instance.SetStartingTimers(timers, false);
            Enemies.Add(spawnedEnemyContainer);
            return spawnedEnemyContainer;
        }

        /// <summary>
        /// Centres each slot in equal-width columns: a panel 300 wide starting at x 0 with 3
        /// enemies gives increment 100 and margin 50, so index 1 sits at 150.
        /// </summary>
        public float GetXPosition(int enemyCount, int index)
        {
            var worldCorners = new Vector3[4];
            EnemyPositionPanel.GetWorldCorners(worldCorners);
            var left = worldCorners[0].x;
            var width = worldCorners[2].x - worldCorners[0].x;
            var increment = width / enemyCount;
            var margin = width / (enemyCount * 2);
            return left + margin + (index * increment);
        }
    }
}
