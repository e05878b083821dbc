/*
 * Instantiates a prefab at this action's position, names it and optionally parents it. It
 * completes even when no prefab is set.
 */
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Actor {
    public class ActorSpawn : BaseCutsceneAction {
        public GameObject Prefab;
        public GameObject Parent;
        public string Name = string.Empty;
        
        public override void PerformAction() {
            if (Prefab != null) {
                GameObject spawnedItemContainer = Instantiate(Prefab);
                spawnedItemContainer.name = Name;
                // The new object has no parent yet, so this local position is also its world
                // position.
                spawnedItemContainer.transform.localPosition = transform.position;
                if (Parent != null) {
                    // Parenting with worldPositionStays false moves the object, so its world
                    // position is set again afterwards.
                    spawnedItemContainer.transform.SetParent(Parent.transform, false);
                    spawnedItemContainer.transform.position = transform.position;
                }
            }
            
            Complete = true;
        }
        
        private void OnDrawGizmosSelected() {
            Gizmos.DrawIcon(transform.position, "jmicon.png");
        }
    }
}
