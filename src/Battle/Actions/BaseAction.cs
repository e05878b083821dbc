/*
 * Implements the shared battle-action machinery: an action component is attached to an actor,
 * PerformAction stores its targets and pays its cost, and subclasses then drive coroutines that
 * move the actor, roll hits, compute damage and spawn effects. Hit and crit checks compare a 0..99
 * roll with percentages taken from the actors' status managers and character sheets. Damage
 * formulas combine stats, levels, software power and status-effect modifiers. Effects created by
 * CreateActionFx are collected in battleDamages, and DoDamage, DoBuff and DoUseItem wait on them
 * before applying results and raising BattleDamageEndEvent. MoveToTargets records the start
 * position that MoveBackToStartPoint returns to, so it must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes.Battle;
using Code.Game.Battle.Actions.Software;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Character.Items.ItemMenuActions;
using Code.Game.Gui.Widgets.Battle;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Code.Game.Battle.Actions
{
    /// <summary>
    /// Holds a damage amount together with its critical flag.
    /// </summary>
    public class DamageMeta
    {
        public bool IsCrit;
        public int Damage;
    }
    public class BaseAction : JMMonoBehaviour
    {
        public Actor Actor;
        public BaseSoftware Software;
        /// <summary>
        /// Set to true by Finish to mark the action as done.
        /// </summary>
        public bool Complete;
        public bool IsActorPlayer;
        public bool IsCrit;
        public bool TargetSelf;
        public GameObject ActionFX;
        public bool IsBonusMove;

        /// <summary>
        /// Targets saved by PerformAction; every hit, damage and effect routine reads this list, so
        /// PerformAction must be called before them.
        /// </summary>
        protected List<Actor> targets;

        /// <summary>
        /// Parent's local position saved by MoveToTargets and restored by MoveBackToStartPoint.
        /// </summary>
        private Vector3 originalActorLocalPosition;

        /// <summary>
        /// Base entry point for subclasses: a normal move spends ManaCost from the actor's magic,
        /// while a bonus move pays by resetting the bonus move meter instead.
        /// </summary>
        public virtual void PerformAction(List<Actor> targetActors)
        {
            targets = targetActors;
            if (Software != null)
            {
                if (!IsBonusMove)
                {
                    Actor.CharacterSheet.DecrementMagic(Software.ManaCost);
                }
                else
                {
                    Actor.CharacterSheet.ResetBonusMoveMeter();
                }
            }
        }

        /// <summary>
        /// Unity calls this before the component's first update, so the action joins the actor's
        /// Actions list shortly after AddComponent, not during it.
        /// </summary>
        public void Start()
        {
            Actor.Actions.Add(this);
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so raw rolls are 0..102399; scaling by
        /// 100/102400 and truncating gives 0..99, e.g. 51200 gives 50.
        /// </summary>
        public int GetRandomChance()
        {
            return (int) Math.Truncate(Random.Range(0, 102400) * 100f / 102400f);
        }
        
        /// <summary>
        /// Enemies use the software's fixed attack percent; players get one from their status
        /// manager, adjusted by the target's defense percent.
        /// </summary>
        public int GetAttackPercent(Actor targetActor)
        {
            if (!Actor.IsPlayer)
            {
                return Software.GetAttackPercent();
            }

            return Actor.StatusManager.GetAttackPercent(targetActor.StatusManager.GetDefensePercent());
        }

        /// <summary>
        /// Averages the per-target values and truncates, e.g. 70 and 85 give 77.
        /// </summary>
        public int GetAttackPercent(List<Actor> targetActors)
        {
            return (int) (targetActors.Sum(targetActor => GetAttackPercent(targetActor)) / (float) targetActors.Count);
        }
        
        public int GetDefensePercent(Actor targetActor)
        {
            
            return targetActor.StatusManager.GetDefensePercent();
        }
        
        /// <summary>
        /// Same truncated average, taken over defense percent.
        /// </summary>
        public int GetDefensePercent(List<Actor> targetActors)
        {
            return (int) (targetActors.Sum(targetActor => GetDefensePercent(targetActor)) / (float) targetActors.Count);
        }
        
        public int GetMagicDefensePercent(Actor targetActor)
        {
            return targetActor.StatusManager.GetMagicDefensePercent();
        }
        
        public int GetMagicDefensePercent(List<Actor> targetActors)
        {
            return (int) (targetActors.Sum(targetActor => GetMagicDefensePercent(targetActor)) / (float) targetActors.Count);
        }

        /// <summary>
        /// Truncates (Luck + own Level - target Level) / 4 toward zero, e.g. luck 10 at level 5
        /// against level 3 gives 3; a zero or negative result means a 0..99 roll can never crit.
        /// </summary>
        public int GetCritPercent(Actor targetActor)
        {
            return (int)((Actor.CharacterSheet.BaseStats.Luck + Actor.CharacterSheet.BaseStats.Level - 
                         targetActor.CharacterSheet.BaseStats.Level) / 4f)
                ;
        }

        /// <summary>
        /// Hit rate is a quarter of dexterity plus the averaged attack percent plus the attacker's
        /// own defense percent, minus the targets' averaged defense percent; e.g. dexterity 40,
        /// attack 80, own defense 5 and target defense 10 give 85, so rolls 0..84 hit. A rate of
        /// 100 or more always hits, and 0 or less never does.
        /// </summary>
        public bool DoesPhysicalActionHit()
        {
            var attackPercent = GetAttackPercent(targets);
            var hitRate = (int)Math.Truncate(Actor.StatusManager.GetDexterity() / 4f + attackPercent + Actor.StatusManager.GetDefensePercent() - GetDefensePercent(targets));

            var randomRoll = GetRandomChance();
            
            return randomRoll < hitRate;
        }

        /// <summary>
        /// Hits when the roll is at or above the targets' averaged magic defense, e.g. 20 lets 80
        /// of the 100 possible rolls hit, and 0 always hits.
        /// </summary>
        public bool DoesMagicalActionHit()
        {
            var magicDefensePercent = GetMagicDefensePercent(targets);
            
            return GetRandomChance() >= magicDefensePercent;
        }

        /// <summary>
        /// Physical damage is attack × (1 + level), scaled by how far defense sits below twice
        /// MaximumVitality, times Power plus (level − 1) × PhysicalPowerLevelScaler.
        /// </summary>
        public int GetDamage(Actor targetActor)
        {
            var attack = Actor.StatusManager.GetAttack();
            var attackingActorLevel = Actor.CharacterSheet.BaseStats.Level;
            var defense = targetActor.StatusManager.GetDefense();
            var receivingActorLevel = targetActor.CharacterSheet.BaseStats.Level;
            var physicalDamageDefensiveFactor = GameController.Instance.GlobalValues.MaximumVitality * 2f;
            var physicalPowerLevelScaler = GameController.Instance.GlobalValues.PhysicalPowerLevelScaler;
            // E.g. attack 10, level 2, defense 50, MaximumVitality 100, Power 4 and scaler 1: 30 ×
            // 150 / 200 = 22.5, × 5 = 112.5, truncated to 112.
            var damage = (int)Math.Truncate((attack + attackingActorLevel * attack) * (physicalDamageDefensiveFactor - defense) / physicalDamageDefensiveFactor *
                         (Software.Power + attackingActorLevel * physicalPowerLevelScaler - physicalPowerLevelScaler));

            // IsCrit is a shared field overwritten for each target; DoDamage copies it right after
            // each call.
            IsCrit = false;
            
            // On a bonus move the crit comes from the player's bonus input result instead of a
            // roll, and multiplies by 1.7, e.g. 112 becomes 190.
            if (IsBonusMove)
            {
                IsCrit = BattleController.Instance.BattleGuiManager.BonusMoveInputManager.BonusMoveSuccess;
                var critFactor = IsCrit
                    ? 1.7f
                    : 1f;
                damage = (int) Math.Truncate(damage * critFactor);
            }
            else if (GetRandomChance() < GetCritPercent(targetActor))
            {
                IsCrit = true;
                // A rolled crit multiplies by 1.5, e.g. 112 becomes 168.
                damage = (int) Math.Truncate(damage * 1.5f);
            }

            // Every status effect on the attacker reports a modifier computed from the same
            // post-crit damage; the modifiers are summed, not applied one after another.
            var attackingStatusEffects = Actor.gameObject.GetComponents<BaseStatusEffect>();
            var attackerDamageModification = 0;
            foreach (var attackingStatusEffect in attackingStatusEffects)
            {
                attackerDamageModification += attackingStatusEffect.GetDamageModifier(damage, StatusEffectApplicationType.Attacking, SoftwareType.Physical);
            }
            
            var defendingStatusEffects = targetActor.gameObject.GetComponents<BaseStatusEffect>();
            var defenderDamageModification = 0;
            foreach (var defendingStatusEffect in defendingStatusEffects)
            {
                defenderDamageModification += defendingStatusEffect.GetDamageModifier(damage, StatusEffectApplicationType.Defending, SoftwareType.Physical);
            }

            // Attacker and defender modifiers are added, then the total is clamped to 0..9999, so
            // a large negative modifier gives 0 damage, not healing.
            damage += attackerDamageModification;
            damage += defenderDamageModification;
            damage = Mathf.Clamp(damage, 0, 9999);
            return damage;
        }

        /// <summary>
        /// Same shape as GetDamage, but uses magic attack and defense, twice MaximumSpirit as the
        /// defensive factor and plain Power with no level scaler; status effects receive the
        /// software's own type instead of Physical.
        /// </summary>
        public int GetMagicDamage(Actor targetActor)
        {
            var attack = Actor.StatusManager.GetMagicAttack();
            var attackingActorLevel = Actor.CharacterSheet.BaseStats.Level;
            var defense = targetActor.StatusManager.GetMagicDefense();
            var receivingActorLevel = targetActor.CharacterSheet.BaseStats.Level;
            var magicDamageDefensiveFactor = GameController.Instance.GlobalValues.MaximumSpirit * 2f;
            var damage = (int)Math.Truncate((attack + attackingActorLevel * attack) * (magicDamageDefensiveFactor - defense) / magicDamageDefensiveFactor * 
                         Software.Power);

            IsCrit = false;

            // Magic crits double damage, whether they come from a successful bonus input or from a
            // roll.
            if (IsBonusMove)
            {
                IsCrit = BattleController.Instance.BattleGuiManager.BonusMoveInputManager.BonusMoveSuccess;
                var critFactor = IsCrit
                    ? 2f
                    : 1f;
                damage = (int) Math.Truncate(damage * critFactor);
            }
            else if (GetRandomChance() < GetCritPercent(targetActor))
            {
                IsCrit = true;

                damage *= 2;
            }

            var attackingStatusEffects = Actor.gameObject.GetComponents<BaseStatusEffect>();
            var attackerDamageModification = 0;
            foreach (var attackingStatusEffect in attackingStatusEffects)
            {
                attackerDamageModification += attackingStatusEffect.GetDamageModifier(damage, StatusEffectApplicationType.Attacking, Software.SoftwareType);
            }
            
            var defendingStatusEffects = targetActor.gameObject.GetComponents<BaseStatusEffect>();
            var defenderDamageModification = 0;
            foreach (var defendingStatusEffect in defendingStatusEffects)
            {
                defenderDamageModification += defendingStatusEffect.GetDamageModifier(damage, StatusEffectApplicationType.Defending, Software.SoftwareType);
            }

            damage += attackerDamageModification;
            damage += defenderDamageModification;
            damage = Mathf.Clamp(damage, 0, 9999);
            return damage;
        }

        /// <summary>
        /// Prefers the software's ActionFX, then the passed prefab, and returns null when neither
        /// exists. The spawned prefab needs a BattleDamage in its children; that component is
        /// pointed at the target, added to battleDamages so callers can wait for it, and started as
        /// normal damage.
        /// </summary>
        public GameObject CreateActionFx(Actor target, GameObject actionFX = null)
        {
            GameObject actionFXGameObject = null;
            if (Software != null && Software.ActionFX != null)
            {
                actionFXGameObject = Instantiate(Software.ActionFX);
            }
            else if (actionFX != null)
            {
                actionFXGameObject = Instantiate(actionFX);
            }
            else
            {
                Debug.LogWarning("No ActionFX assigned to " + Actor.gameObject.name, Actor);
            }
            
            if (actionFXGameObject != null)
            {
                actionFXGameObject.transform.localScale = Vector3.one;
                var battleDamage = actionFXGameObject.GetComponentInChildren<BattleDamage>();
                battleDamage.Actor = target;
                battleDamage.SetPosition();
                battleDamages.Add(battleDamage);
                battleDamage.DoDamageType(target, DamageType.Normal);
                return actionFXGameObject;
            }

            return null;
        }

        /// <summary>
        /// Plays the attack animation to its end, switches to idle, waits for bonus input if
        /// needed, then damages each target; health drops only at the end, after every effect and
        /// hit reaction has finished.
        /// </summary>
        public virtual IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            var damages = new List<int>();
            var crits = new List<bool>();
            if (!string.IsNullOrEmpty(actorAnimationId))
            {
                Actor.SetAnimation(actorAnimationId);
                yield return StartCoroutine(Actor.WaitForAnimation(actorAnimationId));
            }

            if (!string.IsNullOrEmpty(idleAnimationId) && Actor.HasAnimation(idleAnimationId))
            {
                Actor.SetAnimation(idleAnimationId);
            }
            else
            {
                Actor.SetIdle();
            }

            // Bonus input must be collected before damage is computed, because GetDamage and
            // GetMagicDamage read its success flag.
            if (IsBonusMove)
            {
                yield return BattleController.Instance.BattleGuiManager.BonusMoveInputManager.WaitForBonusInput(Software);
            }

            var targetCount = 0;
            foreach (var targetActor in targets)
            {
                var damage = 0;

                // Only Physical software uses the physical formula; every other software type goes
                // through GetMagicDamage.
                damage = Software.SoftwareType == SoftwareType.Physical
                    ? GetDamage(targetActor)
                    : GetMagicDamage(targetActor);

                // Damage is split across the targets, e.g. 90 against three targets deals 30 each.
                damage = (int) Math.Truncate((float)damage / targets.Count);
                
                // damages and crits are filled in target order and read back by index below, so
                // the targets list must not change while this coroutine runs.
                damages.Add(damage);
                crits.Add(IsCrit);
                // TakeDamage and the effect start now, but health is not decremented until the
                // final loop.
                targetActor.TakeDamage(damage, IsCrit);
                CreateActionFx(targetActor);

                Debug.Log($"{Actor.CharacterSheet.name} did {damage} {(IsCrit ? "crit" : "")} damage to {targetActor.CharacterSheet.name}");

                // A player who is hit charges their own bonus meter; hitting an enemy charges the
                // attacker's meter, except during a bonus move.
                if (targetActor.IsPlayer)
                {
                    targetActor.CharacterSheet.IncrementBonusMoveMeter(damage, targetActor.CharacterSheet.HealthMax, targetActor.IsPlayer);
                }
                else if (!IsBonusMove)
                {
                    Actor.CharacterSheet.IncrementBonusMoveMeter(damage, targetActor.CharacterSheet.HealthMax, targetActor.IsPlayer);
                }

                yield return new WaitForSeconds(0.2f);
                targetCount++;
            }

            // Waits frame by frame until every spawned effect reports IsComplete and no target is
            // still taking damage.
            while (battleDamages.Where(battleDamage => !battleDamage.IsComplete).ToList().Count > 0 || targets.Where(t => t.IsTakingDamage).ToList().Count > 0)
            {
                yield return null;    
            }
            
            // Cleared so later calls on this action do not wait on effects that have already
            // finished.
            battleDamages.Clear();
            
            Raise(new BattleDamageEndEvent());
            
            // Puts game speed back to normal once the effects are over, whatever it was during
            // them.
            Time.timeScale = 1f;
            yield return new WaitForSeconds(0.25f);
            
            var takeDamageCount = 0;
            // Health drops and damage numbers appear here, one per target, using the values stored
            // by index.
            foreach (var targetActor in targets)
            {
                targetActor.CharacterSheet.DecrementHealth(damages[takeDamageCount]);
                var damage = damages[takeDamageCount];
                targetActor.CreateDamageText(damage.ToString(), crits[takeDamageCount]);
                takeDamageCount++;
            }
        }

        /// <summary>
        /// Applies the software's status effect, if any, to each target with a staggered effect,
        /// waits for the effects to finish, then shows a stat label over each target.
        /// </summary>
        public virtual IEnumerator DoBuff(string actorAnimationId = null)
        {
            if (!string.IsNullOrEmpty(actorAnimationId))
            {
                Actor.SetAnimation(actorAnimationId);
                yield return StartCoroutine(Actor.WaitForAnimation(actorAnimationId));
            }

            foreach (var targetActor in targets)
            {
                if (Software.StatusEffectTypeToApply != StatusEffectType.None)
                {
                    Debug.Log("Adding status effect");
                    StatusEffectFactory.AddStatusEffectToActor(targetActor, Software.StatusEffectTypeToApply);
                }

                CreateActionFx(targetActor);
                
                yield return new WaitForSeconds(0.2f);
            }
            
            while (battleDamages.Where(battleDamage => !battleDamage.IsComplete).ToList().Count > 0)
            {
                yield return null;    
            }
            
            yield return new WaitForSeconds(0.25f);
            
            // Only IncreaseAttack has a label; any other status type shows empty text.
            var statText = "";
            switch (Software.StatusEffectTypeToApply)
            {
                case StatusEffectType.IncreaseAttack:
                    statText = "Att+";
                    break;
            }
            
            foreach (var targetActor in targets)
            {
                BattleController.Instance.BattleGuiManager.CreateStatText(targetActor, ActionStatType.Regeneration, statText, false);
                yield return new WaitForSeconds(0.2f);
            }
            
            Raise(new BattleDamageEndEvent());
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Only valid on a UseItemAction, because this cast throws otherwise.
        /// </summary>
        public virtual IEnumerator DoUseItem(string actorAnimationId = null)
        {
            var useItemAction = (UseItemAction) this;
            if (!string.IsNullOrEmpty(actorAnimationId))
            {
                Actor.SetAnimation(actorAnimationId);
                yield return StartCoroutine(Actor.WaitForAnimation(actorAnimationId));
            }
            
            Actor.SetIdle();

            // A component of the item's configured type carries out the item's effect; it is added
            // here and destroyed after ApplyActionBattle runs.
            var menuAction = (BaseItemMenuAction) gameObject.AddComponent(useItemAction.Item.ItemType.Type);
            var item = useItemAction.Item;
            menuAction.Item = useItemAction.Item;

            foreach (var targetActor in targets)
            {
                // The item's ActionFX is only a fallback, because CreateActionFx uses the
                // software's ActionFX whenever that is set.
                CreateActionFx(targetActor, useItemAction.Item.ActionFX);
                yield return new WaitForSeconds(0.2f);
            }
            
            
            while (battleDamages.Where(battleDamage => !battleDamage.IsComplete).ToList().Count > 0)
            {
                yield return null;    
            }
                
            yield return new WaitForSeconds(0.25f);
            
                
            if (item != null)
            {
                menuAction.ApplyActionBattle();
                Destroy(menuAction);
                // Feedback text appears over the acting actor, not the targets, and only for
                // health or mana regeneration items.
                switch (item.ActionStatType)
                {
                    case ActionStatType.Regeneration:
                        Actor.CreateHealthText(item.IncrementAmount.ToString());
                        break;
                        
                    case ActionStatType.DataRegeneration:
                        Actor.CreateManaText(item.IncrementAmount.ToString());
                        break;
                        
                }
            }
            
            Raise(new BattleDamageEndEvent());
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Hooks for subclasses that react to target selection and cancellation; both do nothing by
        /// default.
        /// </summary>
        public virtual void SelectActionAgainstActor(Actor actor)
        {
            
        }
        
        public virtual void CancelActionAgainstActor(Actor actor)
        {
            
        }

        /// <summary>
        /// Moves the actor's parent part of the way toward the centre of the given enemies,
        /// optionally after a windup animation. The coroutine returns one frame after the tween
        /// starts, so completion is signalled only through callback.
        /// </summary>
        protected IEnumerator MoveToTargets(List<Actor> enemies, TweenCallback callback, float time = -1, Ease ease = Ease.OutQuad, bool useWindup=true, bool isClose = false, string moveAnimationName = null, string moveWindupName = null, AnimationCurve easeAnimationCurve = null)
        {
            // Must be saved before moving, because MoveBackToStartPoint returns to it.
            originalActorLocalPosition = Actor.transform.parent.transform.localPosition;
            var lookAt = FindCenterPoint(enemies);
            var actorPositionOffset = Actor.GetComponentInParent<ActorPositionOffset>();
            if (actorPositionOffset != null)
            {
                // Removes the moving actor's own x/y offset from the target point; z is then
                // pinned to the actor's original depth.
                lookAt -= new Vector3(actorPositionOffset.Offset.x, actorPositionOffset.Offset.y, 0f);
            }

            lookAt = new Vector3(lookAt.x, lookAt.y , originalActorLocalPosition.z);

            // Fraction of the distance to cover, e.g. 0.5 stops halfway between the start and the
            // target.
            var moveTowardsTargetRatio = isClose ? GameController.Instance.GlobalValues.MoveToNear : GameController.Instance.GlobalValues.MoveToFar;
            
            var localPoint = Actor.transform.parent.transform.InverseTransformPoint(lookAt);
            var positionToMoveTo = Vector3.Lerp(originalActorLocalPosition, localPoint, moveTowardsTargetRatio);
            positionToMoveTo = new Vector3(positionToMoveTo.x, positionToMoveTo.y, originalActorLocalPosition.z);
            
            moveAnimationName = string.IsNullOrEmpty(moveAnimationName) ? "MoveTowardsTarget" : moveAnimationName;
            moveWindupName = string.IsNullOrEmpty(moveWindupName) ? "MoveWindup" : moveWindupName;
            if (useWindup)
            {
                Actor.SetAnimation(moveWindupName);
                yield return StartCoroutine(Actor.WaitForAnimation(moveWindupName));   
            }
            
            // A negative time means the move takes the length of its animation.
            if (time < 0)
            {
                time = Actor.GetAnimationTime(moveAnimationName);
                
            }
            
            Actor.SetAnimation(moveAnimationName);
                
            // The software's movement sound takes priority over the actor's default one.
            if (Software.MoveSfx != null)
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlaySfx(Software.MoveSfx);
            }
            else
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlaySfx(Actor.MoveSfx);
            }

            var sequence = DOTween.Sequence();
            // The final true argument snaps the tween to whole-number positions.
            var moveTweener = Actor.transform.parent.transform.DOLocalMove(positionToMoveTo, time, true) ;

                if (easeAnimationCurve != null)
            {
                moveTweener.SetEase(easeAnimationCurve);
            }
            else
            {
                moveTweener.SetEase(ease);
            }

            sequence.Insert(0, moveTweener);
            // Enemies also tween their sprite colour to white over the same duration as the move.
            if (!Actor.IsPlayer)
            {
                var tweenColor = Actor.SpriteRenderer.DOColor(Color.white, sequence.Duration());

                if (easeAnimationCurve != null)
                {
                    tweenColor.SetEase(easeAnimationCurve);
                }
                else
                {
                    tweenColor.SetEase(ease);
                }

                sequence.Insert(0, tweenColor);
            }

            sequence.OnComplete(callback);
            sequence.Play();

            yield return null;
        }

        /// <summary>
        /// Tweens back to the position saved by MoveToTargets, by default over the MoveBack
        /// animation length, while enemies fade to the back-line colour. After the move, the player
        /// and the living enemies are laid out again, then callback runs.
        /// </summary>
        protected void MoveBackToStartPoint(TweenCallback callback, float time = -1, Ease ease = Ease.OutQuad)
        {
            Actor.SetAnimation("MoveBack");
                
                if (time < 0)
                {
                    time = Actor.GetAnimationTime("MoveBack");
                }
                
                if (Software.MoveSfx != null)
                {
                    SingletonMonoBehaviour<AudioController>.Instance.PlaySfx(Software.MoveSfx);
                }
                else
                {
                    SingletonMonoBehaviour<AudioController>.Instance.PlaySfx(Actor.MoveSfx);
                }

                var sequence = DOTween.Sequence();
                sequence.Insert(0, Actor.transform.parent.transform
                    .DOLocalMove(originalActorLocalPosition, time, true)
                    .SetEase(ease)
                );
                
                if (!Actor.IsPlayer)
                {
                    sequence.Insert(0, Actor.SpriteRenderer.DOColor(GameController.Instance.GlobalValues.ActorBackLineColour,
                        sequence.Duration())
                        .SetEase(ease)
                    );
                }

                sequence.AppendCallback(() =>
                {
                    BattleController.Instance.InitializePlayerPosition();
                    BattleController.Instance.BattleEnemyController.RelayoutEnemyPositions(
                        BattleController.Instance.GetAliveEnemies());
                });

                sequence.OnComplete(callback);
        }

        /// <summary>
        /// Effects spawned by CreateActionFx; the Do coroutines poll it until they complete.
        /// </summary>
        protected List<BattleDamage> battleDamages = new List<BattleDamage>();

        /// <summary>
        /// Plays the attack animation, goes idle, starts each target's Dodge coroutine and waits
        /// until the tracked coroutine count is zero. It then runs callback, or, when none is given
        /// and moveBackToStartPoint is set, walks back and calls Finish.
        /// </summary>
        protected IEnumerator WaitForDodge(string attackAnimation = "Attack", TweenCallback callback = null, bool moveBackToStartPoint = true, string idleAnimationId = null)
        {
            if (!string.IsNullOrEmpty(attackAnimation))
            {
                Actor.SetAnimation(attackAnimation);
                yield return StartCoroutine(Actor.WaitForAnimation(attackAnimation));
            }
            
            if (!string.IsNullOrEmpty(idleAnimationId) && Actor.HasAnimation(idleAnimationId))
            {
                Actor.SetAnimation(idleAnimationId);
            }
            else
            {
                Actor.SetIdle();
            }
            
            var parallelCoroutines = new ParallelCoroutineRunInfo();
            
            foreach (var targetActor in targets)
            {
                parallelCoroutines = RunParallelCoroutine(targetActor.Dodge(), nameof(targetActor.Dodge));
            }

            while (parallelCoroutines.Count > 0)
            {
                yield return null;
            }
            
            if (callback != null)
            {
                callback();
            }
            else if (moveBackToStartPoint)
            {
                MoveBackToStartPoint(Finish);
            }
        }

        /// <summary>
        /// Ends the action: the actor goes idle and Complete becomes true.
        /// </summary>
        public virtual void Finish()
        {
            Actor.SetIdle();
            Complete = true;
        }
        
        /// <summary>
        /// An empty list gives the origin, one object gives its offset or world position, and
        /// several give the centre of their bounding box, which is not the average, e.g. x
        /// positions 0, 1 and 4 give 2, not about 1.67.
        /// </summary>
        protected Vector3 FindCenterPoint(List<GameObject> gameObjects)
        {
            if (gameObjects.Count == 0)
            {
                return Vector3.zero;
            }

            var actorPositionOffset = gameObjects[0].GetComponentInParent<ActorPositionOffset>();
            if (gameObjects.Count == 1)
            {
                if (actorPositionOffset != null)
                {
                    return actorPositionOffset.GetOffsetPosition();
                }

                return gameObjects[0].transform.position;
            }

            Bounds bounds;
            // The box starts as a zero-size point on the first object, so encapsulating that
            // object again in the loop changes nothing.
            if (actorPositionOffset != null)
            {
                bounds = new Bounds(actorPositionOffset.GetOffsetPosition(), Vector3.zero);
            }
            else
            {
                bounds = new Bounds(gameObjects[0].transform.position, Vector3.zero);
            }

            foreach (var gameObject in gameObjects)
            {
                // Each object uses its own ActorPositionOffset when one is present, otherwise its
                // transform position.
                var goActorPositionOffset = gameObject.GetComponentInParent<ActorPositionOffset>();
                if (goActorPositionOffset != null)
                {
                    bounds.Encapsulate(goActorPositionOffset.GetOffsetPosition());
                }
                else {
                    bounds.Encapsulate(gameObject.transform.position);
                }
            }

            return bounds.center;
        }
        
        protected Vector3 FindCenterPoint(List<Actor> actors)
        {
            return FindCenterPoint(actors.Select(actor => actor.gameObject).ToList());
        }
    }
}
