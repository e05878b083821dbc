/*
 * Plays a one-shot hit effect on an actor. It places itself at the actor's damage point, fires its
 * animator's first parameter as a trigger, and destroys its parent object once that animation
 * ends. Animation events call DoShake, DoFlash and PlayAudioClip, which raise camera shake, damage
 * and flash events through the shared event system or play a sound. Because SetPosition moves
 * transform.parent and DoAnimation later destroys it, the component must sit under a parent object
 * of its own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes;
using Code.Events.EventTypes.Battle;
using Code.Game.CameraUtils;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class BattleDamage : JMMonoBehaviour
    {
        public GameObject Parent;

        public Actor Actor;
        public SpriteAlignment SpriteAlignment;
    
        public bool IsCrit;
        public bool IsComplete;
        public int Damage;
        public Vector2 PositionOffset;
        /// <summary>
        /// Static, so one value is shared by every instance. Nothing in this class reads or writes
        /// it.
        /// </summary>
        public static bool IsShaking = false;
        public List<AudioClip> AudioClips = new List<AudioClip>();
        
        /// <summary>
        /// Animator is not declared in this class, so it comes from the base class. Caching it here
        /// is what lets DoDamageType fire the trigger.
        /// </summary>
        private void Awake()
        {
            Animator = GetComponent<Animator>();
        }

        public void Start()
        {
            // The effect is placed on start only if Actor was assigned beforehand. Otherwise
            // DoDamageType places it later.
            if (Actor != null) 
            {
                SetPosition();
            }
        }

        /// <summary>
        /// The default point is the actor's position plus the centre of its sprite bounds. With
        /// BottomCenter, x is the sprite's horizontal centre and y is the actor's base raised by an
        /// ActorPositionOffset, with z set to 0. For any other alignment, the first Damage-kind
        /// ActorCenterPoint among the actor's children is used if there is one.
        /// </summary>
        public void SetPosition()
        {
            if (Actor != null) 
            {
                var spriteRenderer = GetComponent<SpriteRenderer>();
                var actorRenderer = Actor.GetComponent<SpriteRenderer>();
                var actorCenterPoints = Actor.GetComponentsInChildren<ActorCenterPoint>();

                Vector3 pos = Actor.transform.position + actorRenderer.sprite.bounds.center;

                if (SpriteAlignment == SpriteAlignment.BottomCenter)
                {
                    // This searches the effect's own hierarchy, not the actor's. If no offset is
                    // found, height stays 0 and the effect sits at the actor's base.
                    var offset = GetComponentInParent<ActorPositionOffset>();

                    var height = 0f;
                    if (offset != null)
                    {
                        height = offset.Offset.y;
                    }
                    
                    pos = new Vector3(Actor.transform.position.x + actorRenderer.sprite.bounds.center.x, Actor.transform.position.y + height, 0);
                }
                else if (actorCenterPoints != null)
                {
                    // When the actor has no Damage marker, the loop finds nothing and the bounds
                    // centre is kept.
                    foreach (var centerPoint in actorCenterPoints)
                    {
                        if (centerPoint.CenterPointType == CenterPointType.Damage)
                        {
                            pos = centerPoint.transform.position;
                            break;
                        }
                    }
                }
            
                // PositionOffset is subtracted, and z is set one below the target point's. For
                // example, pos (100,50,0) with PositionOffset (10,-5) puts the parent at
                // (90,55,-1).
                transform.parent.position = new Vector3(pos.x - PositionOffset.x, pos.y - PositionOffset.y, pos.z - 1);
                // Both scales are reset so the effect draws at its authored size whatever scaling
                // it had before.
                transform.parent.localScale = Vector3.one;
                transform.localScale = Vector3.one;

                // Only a sorting order of 0 is treated as unset. It becomes one above the actor's
                // order so the effect draws over the actor, while any explicit non-zero order is
                // kept.
                if (spriteRenderer.sortingOrder == 0)
                {
                    spriteRenderer.sortingOrder = actorRenderer.sortingOrder + 1;
                }
            }
        }

        /// <summary>
        /// Sets the target and repositions the effect, then fires the animator's first declared
        /// parameter as a trigger. First throws if the animator has no parameters. The coroutine
        /// waits for that animation and then destroys the parent.
        /// </summary>
        public void DoDamageType(Actor actor, DamageType type)
        {
            Actor = actor;
            SetPosition();

            var parameter = Animator.parameters.ToList().First();
            Animator.SetTrigger(parameter.name);
            StartCoroutine(DoAnimation(parameter.name));
        }

        /// <summary>
        /// Called by an animation event. The event's float is the shake amount unless a
        /// CameraShakeParameters asset is attached, in which case the asset's values replace all
        /// the defaults. A crit multiplies the amount by 1.4, so 5 becomes 7.
        /// </summary>
        public void DoShake(AnimationEvent animationEvent)
        {
            var amount = IsCrit ? animationEvent.floatParameter * 1.4f : animationEvent.floatParameter;
            var duration = 3f;
            var vibration = 0;
            var randomness = 0f;
            var fade = true;
            
            if (animationEvent.objectReferenceParameter != null)
            {
                var parameter = (CameraShakeParameters)animationEvent.objectReferenceParameter;
                Debug.Log(parameter);
                amount = IsCrit ? parameter.Amount * 1.4f : parameter.Amount;
                duration = parameter.Duration;
                vibration = parameter.Vibration;
                randomness = parameter.Randomness;
                fade = parameter.Fade;
            }
            
            Raise(new CameraShakeEvent(amount, duration, vibration, randomness, fade));
            // The damage event lasts two thirds of the shake: a 3 s shake gives 1.98 s.
            // UIColorFlash listens for it to flash. Max stops a negative duration from going below
            // 0.
            Raise(new BattleDamageEvent(Mathf.Max(0f, duration * .66f)));
        }

        /// <summary>
        /// Called by an animation event. The default is one white flash of 0.1 s, replaced by the
        /// values of a BattleFlashParameters asset if one is attached. BattleFlash picks up the
        /// raised event.
        /// </summary>
        public void DoFlash(AnimationEvent animationEvent)
        {
            float duration = .1f;
            int flashes = 1;
            UnityEngine.Color color = UnityEngine.Color.white;

            if (animationEvent.objectReferenceParameter != null)
            {
                var parameter = (BattleFlashParameters)animationEvent.objectReferenceParameter;
                duration = parameter.Duration;
                flashes = parameter.Flashes;
                color = parameter.Color;
            }
            
            Raise(new BattleCameraFlashEvent(color, duration, flashes));
        }

        public void PlayAudioClip(int channel)
        {
            // Channel indexes AudioClips; a channel at or past the end of the list plays nothing.
            if (channel < AudioClips.Count)
            {
                AudioController.Instance.PlaySfx(AudioClips[channel], null, -1);
            }
        }
    
        /// <summary>
        /// Draws the PositionOffset marker every time, since this class has no DrawGizmos toggle.
        /// </summary>
        private void OnDrawGizmos()
        {
            var offset = new Vector3(PositionOffset.x, PositionOffset.y, 0f);
            Gizmos.color =  Color.yellow;
            Gizmos.DrawLine(transform.position + offset + new Vector3(-32, 0), transform.position + offset + new Vector3(32, 0));
            Gizmos.DrawLine(transform.position + offset + new Vector3(0, 4), transform.position + offset + new Vector3(0, -4));
        }

        /// <summary>
        /// WaitForAnimation comes from the base class. Once it returns, IsComplete is set for
        /// anything polling it. Then the parent placed in SetPosition is destroyed, and this object
        /// with it.
        /// </summary>
        private IEnumerator DoAnimation(string animationName)
        {
            yield return StartCoroutine(WaitForAnimation(animationName));

            IsComplete = true;
            Object.Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
