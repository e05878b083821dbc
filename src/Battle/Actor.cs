/*
 * Drives one battle participant's on-screen behaviour and per-actor battle state. It owns a sprite
 * whose material overlay is animated through a shared MaterialPropertyBlock, DOTween sequences for
 * the selection pulse, the damage flash and the dodge, and three timer components created on
 * demand. Awake must run before the effect methods, because it builds the property block and the
 * sequences they replay, and InitializeTimers must run before UpdateTimers. The damage and dodge
 * paths end in SetIdle, which picks an idle animation from current health and any defend
 * component. Death starts at most once, guarded by IsDieing, fades the sprite and finally
 * deactivates the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes;
using Code.Events.EventTypes.Battle;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets.Battle;
using Code.Utils;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Battle
{
    public class Actor : JMMonoBehaviour
    {
        public List<BaseAction> Actions = new List<BaseAction>();
        public SpriteRenderer SpriteRenderer;
        public Code.Game.Character.CharacterSheet CharacterSheet;
        public FollowActorCenterPoint SelectIcon;
        /// <summary>
        /// Another actor whose turn order icons are highlighted and cleared together with this
        /// one's in Select and Deselect.
        /// </summary>
        public Actor Parent;
        public StatusManager StatusManager;
        public StatusEffectIcons StatusEffectIcons;
        public List<BaseStatusEffect> StatusEffects = new List<BaseStatusEffect>();
        public List<TurnOrderIcon> TurnOrderIcons = new List<TurnOrderIcon>();

        /// <summary>
        /// The timers stay null until InitializeTimers creates them as components on this
        /// GameObject.
        /// </summary>
        public BattleTimer CTimer;
        public BattleTimer VTimer;
        public TurnTimer TurnTimer;
        private List<BattleTimer> Timers = new List<BattleTimer>();

        public int Index;

        public bool IsPlayer;
        public bool Scanned;
        /// <summary>
        /// When set, dying sets the health of every Actor under this object's parent transform to
        /// zero, this one included.
        /// </summary>
        public bool KillsParent;
        /// <summary>
        /// Set by Die and never cleared here, so CheckDeath starts the death sequence at most once.
        /// </summary>
        public bool IsDieing;

        public int TurnsTaken;

        private Transform cachedTransform;
        private Sequence selectSequence;
        private Sequence damageSequence;
        private Material glitchMaterialInstance;
        private Sequence dodgeSequence;
        private Vector3 originalPosition;
        private Vector3 dodgePosition;

        //Sound
        public List<AudioClip> AudioClips = new List<AudioClip>();

        public AudioClip DodgeSfx;
        public AudioClip MoveSfx;
        public AudioClip DeathSfx;

        //Material
        private MaterialPropertyBlock materialPropertyBlock;

        /// <summary>
        /// True from TakeDamage until the shake or the FlashDamage wait ends.
        /// </summary>
        [ReadOnly]
        public bool IsTakingDamage = false;

        private void Awake()
        {
            cachedTransform = transform;
            // Captured once; the dodge sequence built below moves to and from fixed positions
            // derived from this value.
            originalPosition = cachedTransform.localPosition;

            if (SelectIcon != null)
            {
                SelectIcon.Hide();
                SelectIcon.UpdatePosition();
            }

            // The block is created before any overlay call, since both overlay helpers read into
            // it and write it back.
            materialPropertyBlock = new MaterialPropertyBlock();
            if (SpriteRenderer != null)
            {
                SpriteRenderer.GetPropertyBlock(materialPropertyBlock);
            }

            selectSequence = DOTween.Sequence();
            damageSequence = DOTween.Sequence();
            if (SpriteRenderer != null)
            {
                setOverlayBlend(0);
            }

            // Selection pulse: the overlay blend ramps from 0 to 1 over 0.4 s and restarts
            // forever, held paused until Select plays it.
            selectSequence.Append(DOTween.To(setOverlayBlend, 0f, 1f, .4f).SetEase(Ease.InQuad)).SetLoops(-1, LoopType.Restart).Pause();
            // The damage flash uses the same ramp at 0.2 s with a sharper InQuart ease, paused
            // until TakeDamage plays it.
            damageSequence.Append(DOTween.To(setOverlayBlend, 0f, 1f, 0.2f)
                    .SetEase(Ease.InQuart)).SetLoops(-1, LoopType.Restart)
                .Pause();

            // Subtracting (-25, 0, 0) moves the dodge target 25 units toward +x, so an actor at
            // local x 100 dodges to 125.
            dodgePosition = originalPosition - new Vector3(-25, 0, 0);
            dodgeSequence = DOTween.Sequence();
            // Out in 0.2 s, hold for 0.5 s, back in 0.3 s, so one dodge lasts 1 s and ends with a
            // Miss text.
            dodgeSequence.Append(cachedTransform.DOLocalMove(dodgePosition, .2f).SetEase(Ease.OutQuad).OnStart(() => { SetAnimation(ActorAnimation.Common.Dodge); }))
                .AppendInterval(0.5f)
                .Append(cachedTransform.DOLocalMove(originalPosition, .3f).SetEase(Ease.OutQuad)).OnComplete(dodgeComplete);
            // Auto-kill is off so the same sequence can be restarted for every dodge and polled
            // with IsComplete.
            dodgeSequence.SetAutoKill(false);
            dodgeSequence.Pause();

            if (!IsPlayer && SpriteRenderer != null)
            {
                SpriteRenderer.color = GameController.Instance.GlobalValues.ActorBackLineColour;
            }
            
            // Reuses an existing StatusManager or adds one, so later code such as the enemy
            // spawner can rely on it.
            this.StatusManager = gameObject.GetComponent<StatusManager>();
            if (this.StatusManager == null)
            {
               this.StatusManager = gameObject.AddComponent<StatusManager>();
            }
            
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }
        }

        /// <summary>
        /// Each call adds three new timer components and appends them to Timers.
        /// </summary>
        public void InitializeTimers(int battleSpeed, float normalSpeed)
        {
            VTimer = gameObject.AddComponent<BattleTimer>();
            CTimer = gameObject.AddComponent<BattleTimer>();
            TurnTimer = gameObject.AddComponent<TurnTimer>();

            Timers.Add(VTimer);
            Timers.Add(CTimer);
            Timers.Add(TurnTimer);


            // The V speed scales with battle speed, so battleSpeed 3 gives 6, while the C timer
            // always runs at 68.
            var vSpeed = 2 * battleSpeed;
            var cSpeed = 68;

            VTimer.InitializeTimer(this, TimerType.VTimer, vSpeed, BattleTimer.V_TIME_UNIT);
            CTimer.InitializeTimer(this, TimerType.CTimer, cSpeed, BattleTimer.C_TIME_UNIT);
            // The turn timer is handed VTimer, so VTimer is initialised before it.
            TurnTimer.InitializeTimer(this, VTimer, normalSpeed);
        }

        /// <summary>
        /// All three timers are null until InitializeTimers has run.
        /// </summary>
        public void UpdateTimers()
        {
            VTimer.UpdateTimer();
            CTimer.UpdateTimer();
            TurnTimer.UpdateTimer();
        }

        /// <summary>
        /// Reading the block first keeps values already set on the renderer, such as the overlay
        /// colour, when only _Blend changes.
        /// </summary>
        private void setOverlayBlend(float blendValue)
        {
            SpriteRenderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetFloat("_Blend", blendValue);
            SpriteRenderer.SetPropertyBlock(materialPropertyBlock);
        }

        private void setOverlayColor(Color color)
        {
            SpriteRenderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetColor("_OverlayColor", color);
            SpriteRenderer.SetPropertyBlock(materialPropertyBlock);
        }

        /// <summary>
        /// Indexes into AudioClips; an index past the end logs a message instead of playing.
        /// </summary>
        public void PlayAudioClip(int clipNumber)
        {
            if (clipNumber < AudioClips.Count)
            {
                AudioController.Instance.PlaySfx(AudioClips[clipNumber]);
            }
            else
            {
                Debug.Log("Nope Player actor clip: " + clipNumber);
            }
        }

        public void SetIdle()
        {
            // Truncates to a whole percent: 25 of 100 gives 25 and qualifies as low health, 26 of
            // 100 does not.
            var healthPercent = (int) ((float) CharacterSheet.Health / (float) CharacterSheet.HealthMax * 100);

            SetAnimation(ActorAnimation.Common.Idle);
            // Animations are requested in order Idle, IdleLowHealth, Defending, each later one
            // only if the Animator has a parameter of that name and its condition holds.
            var lowHealthParam = Animator.parameters.ToList().FirstOrDefault(p => p.name == ActorAnimation.Common.IdleLowHealth);
            if (healthPercent <= 25 && lowHealthParam != null)
            {
                SetAnimation(ActorAnimation.Common.IdleLowHealth);
            }

            var defendingParam = Animator.parameters.ToList().Find(p => p.name == ActorAnimation.Common.Defending);
            // A defend effect counts only as a DefendStatusEffect component on this same
            // GameObject.
            var hasDefendStatus = GetComponent<DefendStatusEffect>();
            if (defendingParam != null && hasDefendStatus != null)
            {
                SetAnimation(ActorAnimation.Common.Defending);
            }
        }

        /// <summary>
        /// Damage, heal and mana texts all go through the battle GUI manager and differ only in
        /// stat type; only damage can be marked critical.
        /// </summary>
        public void CreateDamageText(string text, bool isCrit = false)
        {
            BattleController.Instance.BattleGuiManager.CreateStatText(this, ActionStatType.Damage, text, isCrit);
        }

        public void CreateHealthText(string text)
        {
            BattleController.Instance.BattleGuiManager.CreateStatText(this, ActionStatType.Regeneration, text);
        }

        public void CreateManaText(string text)
        {
            BattleController.Instance.BattleGuiManager.CreateStatText(this, ActionStatType.DataRegeneration, text);
        }

        /// <summary>
        /// Tints the overlay with the damage colour, plays the looping flash and punches the sprite
        /// sideways; EndTakeDamageShake runs when the punch completes and undoes each step.
        /// </summary>
        public void TakeDamage(int damage, bool isCrit = false)
        {
            SetAnimation(ActorAnimation.Common.TakeDamage);
            setOverlayColor(GameController.Instance.GlobalValues.ActorDamageColour);
            damageSequence.Rewind();
            damageSequence.Play();
            IsTakingDamage = true;

            float shakeDistance = GameController.Instance.GlobalValues.TakeDamageAmount;
            // Players shake toward +x and enemies toward -x, by the same configured distance.
            if (!IsPlayer)
            {
                shakeDistance = -GameController.Instance.GlobalValues.TakeDamageAmount;
            }

            cachedTransform
                .DOPunchPosition(
                    new Vector3(shakeDistance, 0, 0),
                    GameController.Instance.GlobalValues.TakeDamageTime,
                    GameController.Instance.GlobalValues.TakeDamageVibrato,
                    elasticity: 1f,
                    snapping: true
                ).OnComplete(EndTakeDamageShake);
        }

        /// <summary>
        /// Restart then Pause returns the flash to its start value, blend 0, and leaves it stopped.
        /// </summary>
        public void EndTakeDamageShake()
        {
            damageSequence.Restart();
            damageSequence.Pause();
            setOverlayColor(Color.white);
            IsTakingDamage = false;
            SetIdle();
        }

        /// <summary>
        /// Coroutine ending that waits the configured damage time, then stops the flash and returns
        /// to idle, resetting the sprite colour rather than the overlay colour.
        /// </summary>
        public IEnumerator FlashDamage()
        {
            var flashTime = GameController.Instance.GlobalValues.TakeDamageTime;
            yield return new WaitForSeconds(flashTime);

            damageSequence.Restart();
            damageSequence.Pause();
            SpriteRenderer.color = Color.white;
            IsTakingDamage = false;
            SetIdle();
        }

        //for animation event
        public void DoShake(AnimationEvent animationEvent)
        {
            // The event's object parameter must be a CameraShakeParameters asset; with none set,
            // no shake is raised.
            if (animationEvent.objectReferenceParameter != null)
            {
                var parameters = (Game.CameraUtils.CameraShakeParameters) animationEvent.objectReferenceParameter;
                Raise(new CameraShakeEvent(parameters));
            }
        }

        public void DoFlash(AnimationEvent animationEvent)
        {
            // Defaults used when the event carries no parameters asset: one white flash of 0.1 s.
            var duration = 0.1f;
            var flashes = 1;

            var color = Color.white;

            if (animationEvent.objectReferenceParameter != null)
            {
                var parameters = (Behaviours.BattleFlashParameters) animationEvent.objectReferenceParameter;
                duration = parameters.Duration;
                flashes = parameters.Flashes;
                color = parameters.Color;
            }

            Raise(new BattleCameraFlashEvent(color, duration, flashes));
        }

        public void TakeMagicHealth(int health, int type = 0)
        {
            CharacterSheet.IncrementHealth(health);
        }

        /// <summary>
        /// isMultipleSelection skips showing status icons; Deselect hides them either way.
        /// </summary>
        public void Select(bool isMultipleSelection = false)
        {
            if (SelectIcon != null)
            {
                SelectIcon.Show();
            }
            
            setOverlayColor(GameController.Instance.GlobalValues.ActorSelectColour);
            selectSequence.Rewind();
            selectSequence.Play();

            if (!isMultipleSelection)
            {
                StatusEffectIcons.Show();
            }
            
            SelectTurnOrderIcons();
            if (Parent != null)
            {
                Parent.SelectTurnOrderIcons();
            }
        }

        public void Deselect()
        {
            if (SelectIcon != null)
            {
                SelectIcon.Hide();
            }
            // Restart then Pause leaves the pulse at blend 0 before the overlay colour goes back
            // to white.
            selectSequence.Restart();
            selectSequence.Pause();
            setOverlayColor(Color.white);
            StatusEffectIcons.Hide();
            DeselectTurnOrderIcons();
            if (Parent != null)
            {
                Parent.DeselectTurnOrderIcons();
            }
        }

        public void SelectTurnOrderIcons()
        {
            foreach (var icon in TurnOrderIcons)
            {
                icon.Select();
            }
        }

        public void DeselectTurnOrderIcons()
        {
            foreach (var icon in TurnOrderIcons)
            {
                icon.Deselect();
            }
        }

        /// <summary>
        /// Restarts the shared dodge sequence and yields each frame until it completes, so a caller
        /// can wait out the whole 1 s move.
        /// </summary>
        public IEnumerator Dodge()
        {
            SetAnimation(ActorAnimation.Common.Dodge);
            dodgeSequence.Restart();
            if (DodgeSfx != null)
            {
                AudioController.Instance.PlaySfx(DodgeSfx);
            }

            while (!dodgeSequence.IsComplete())
            {
                yield return null;
            }
        }

        private void dodgeComplete()
        {
            SetIdle();
            CreateDamageText("Miss");
        }

        /// <summary>
        /// Zero and negative health both count as dead.
        /// </summary>
        public bool IsDead()
        {
            return CharacterSheet.Health <= 0;
        }

        /// <summary>
        /// Can be called repeatedly; IsDieing limits it to one death sequence.
        /// </summary>
        public void CheckDeath()
        {
            if (IsDead() && !IsDieing)
            {
                Die();
            }
        }

        private void Die()
        {
            IsDieing = true;
            StartCoroutine(StartDieing());
        }

        private IEnumerator StartDieing()
        {
            if (KillsParent)
            {
                // Only health is set here; each other actor starts its own death when CheckDeath
                // is later called on it.
                foreach (var actor in gameObject.transform.parent.GetComponentsInChildren<Actor>())
                {
                    actor.CharacterSheet.Health = 0;
                }
            }

            if (DeathSfx != null)
            {
                AudioController.Instance.PlaySfx(DeathSfx);
            }

            // Opaque white gives the alpha fade below a full-alpha start.
            SpriteRenderer.color = Color.white;
            var deathSequence = DOTween.Sequence();
                
            SpriteRenderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetFloat("_UseCutoff", 0);
            SpriteRenderer.SetPropertyBlock(materialPropertyBlock);
            // Seven 0.2 s blend ramps make 1.4 s of flashing, while the alpha fade inserted at
            // time 0 runs 4 s, so the sequence lasts 4 s.
            deathSequence.Append(DOTween.To(setOverlayBlend, 0f, 1f, 0.2f).SetEase(Ease.InQuart).SetLoops(7));
            setOverlayColor(Color.white);
            // SetEase is called on the sequence returned by Insert, so OutQuad eases the whole
            // sequence.
            deathSequence.Insert(0f, SpriteRenderer.DOColor(new Color(1f, 1f, 1f, 0f), 4f)).SetEase(Ease.OutQuad);

            deathSequence.OnComplete(FinishDieing);

            SetAnimation(ActorAnimation.Common.TakeDamage);
            
             yield return deathSequence.Play().WaitForCompletion();
        }

        /// <summary>
        /// Stops running coroutines, StartDieing among them, then deactivates the object.
        /// </summary>
        private void FinishDieing()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

    }
}
