/*
 * Opens this chest when an OpenChestEvent carries the same CutsceneMeta as the chest, and later
 * removes the chest and hides the player's exclamation mark. Awake fills in the Animator if unset
 * and subscribes to the event. OnOpenChest plays the open animation, stops the particles and
 * unsubscribes. DestroyKey starts the delayed teardown.
 */
using System.Collections;
using Code.Events;
using Code.Events.EventTypes.World;
using Code.Game.Cutscene;
using Code.Game.Entities;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours
{
    public class ChestBehaviour : JMMonoBehaviour
    {
        public ParticleSystem ParticleSystem;
        public CutsceneMeta CutsceneMeta;

        public void Awake()
        {
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }

            AddListener<OpenChestEvent>(OnOpenChest);
        }

        void OnOpenChest(OpenChestEvent openEvent)
        {
            // Events meant for other chests are skipped by comparing CutsceneMeta references.
            if (CutsceneMeta == openEvent.CutsceneMeta)
            {
                SetAnimation("open");
                ParticleSystem.Stop();
                // Unsubscribing here means only the first matching event opens the chest.
                RemoveListener<OpenChestEvent>(OnOpenChest);
            }
        }

        
        public void DestroyKey()
        {
            StartCoroutine(DestroyOnAnimationEnd());
        }

        IEnumerator DestroyOnAnimationEnd()
        {
            //by waiting 0.2 seconds, we also reset the players exclamation at the same time. 
            yield return new WaitForSeconds(0.2f);

            Destroy(gameObject);
         
            // The Player lookup may return null, so both the object and its PlayerEntity are
            // checked before hiding the exclamation.
            var playerGameObject = SingletonMonoBehaviour<WorldController>.Instance.GameObjectCache.Get("Player");

            if (playerGameObject != null)
            {
                var playerEntity = playerGameObject.GetComponent<PlayerEntity>();

                if (playerEntity != null)
                {
                    playerEntity.HideExclamation();
                }
             
            }
        }
    }
}
