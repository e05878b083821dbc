/*
 * Keeps an actor's active status effects and turns them into combat stats. StatusEffects and
 * TempStatusEffects are managed by parallel add, lookup and remove methods; adding a type already
 * present extends the existing entry instead. Each stat getter sums the BaseStats and BonusStats
 * of StatusEffects, and, for a PlayerCharacter, the deck and installed hardware. It then passes
 * the total to the matching CharacterSheet method. Initialize must set CharacterSheet before any
 * stat getter is used.
 */
using System.Collections.Generic;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Utils;

namespace Code.Game.Battle
{
    public class StatusManager : JMMonoBehaviour
    {
        
        /// <summary>
        /// AddStatusEffect keeps at most one entry per type.
        /// </summary>
        public List<BaseStatusEffect> StatusEffects = new List<BaseStatusEffect>();
        
        /// <summary>
        /// Managed by the same rules as StatusEffects but never read by the stat sums below.
        /// </summary>
        public List<BaseStatusEffect> TempStatusEffects = new List<BaseStatusEffect>();
        
        public CharacterSheet CharacterSheet;

        public void Initialize (CharacterSheet characterSheet)
        {
            this.CharacterSheet = characterSheet;
            
        }

        /// <summary>
        /// Returns the first effect of the type, or null when none is active.
        /// </summary>
        public BaseStatusEffect GetStatusEffectByType(StatusEffectType statusEffectType)
        {
            foreach (var statusEffect in StatusEffects) {
                if (statusEffect.StatusEffectType == statusEffectType) {
                    return statusEffect;
                }
            }

            return null;
        }

        /// <summary>
        /// On a duplicate type, the stored entry's UnitsDuration grows by its InitialUnitsDuration
        /// and the new component is not stored. For example, Haste goes from 9999 to 19998. Defend,
        /// whose InitialUnitsDuration stays 0, gains nothing.
        /// </summary>
        public void AddStatusEffect(BaseStatusEffect statusEffectToAdd)
        {
            var statusEffectFound = false;
            foreach (var statusEffect in StatusEffects) {
                if (statusEffect.StatusEffectType == statusEffectToAdd.StatusEffectType) {
                    statusEffect.UnitsDuration += statusEffect.InitialUnitsDuration;
                    statusEffectFound = true;
                    break;
                }
            }

            if (!statusEffectFound) {
                StatusEffects.Add(statusEffectToAdd);
            }
        }
        
        public void RemoveStatusEffect(BaseStatusEffect statusEffect)
        {
            // Destroying the effect also runs its OnDestroy, which calls the type-based removal
            // below.
            Destroy(statusEffect);
            StatusEffects.Remove(statusEffect);
        }

        public void RemoveStatusEffect(StatusEffectType statusEffectType)
        {
            // Destroys each entry it finds of the given type and removes it from the list.
            for (var i = 0; i < StatusEffects.Count; i++)
            {
                if (StatusEffects[i].StatusEffectType == statusEffectType)
                {
                    Destroy(StatusEffects[i]);
                    StatusEffects.Remove(StatusEffects[i]);
                }
            }
        }
        
        public BaseStatusEffect GetTempStatusEffectByType(StatusEffectType statusEffectType)
        {
            foreach (var statusEffect in TempStatusEffects) {
                if (statusEffect.StatusEffectType == statusEffectType) {
                    return statusEffect;
                }
            }

            return null;
        }

        public void AddTempStatusEffect(BaseStatusEffect statusEffectToAdd)
        {
            var statusEffectFound = false;
            foreach (var statusEffect in TempStatusEffects) {
                if (statusEffect.StatusEffectType == statusEffectToAdd.StatusEffectType) {
                    statusEffect.UnitsDuration += statusEffect.InitialUnitsDuration;
                    statusEffectFound = true;
                    break;
                }
            }

            if (!statusEffectFound) {
                TempStatusEffects.Add(statusEffectToAdd);
            }
        }
        
        public void RemoveTempStatusEffect(BaseStatusEffect statusEffect)
        {
            Destroy(statusEffect);
            TempStatusEffects.Remove(statusEffect);
        }

        public void RemoveTempStatusEffect(StatusEffectType statusEffectType)
        {
            for (var i = 0; i < TempStatusEffects.Count; i++)
            {
                if (TempStatusEffects[i].StatusEffectType == statusEffectType)
                {
                    Destroy(TempStatusEffects[i]);
                    TempStatusEffects.Remove(TempStatusEffects[i]);
                }
            }
        }
        
        public virtual int GetAttack()
        {
            // The Strength total from effects and hardware plus the AttackBonus total is what gets
            // passed to CharacterSheet.
            return CharacterSheet.GetAttack(CalculateBaseStats().Strength + CalculateBonusStats().AttackBonus);
        }

        public virtual int GetAttackPercent()
        {
            return CharacterSheet.GetAttackPercent(CalculateBonusStats().AttackPercentBonus);
        }

        public virtual int GetDefense()
        {
            return CharacterSheet.GetDefense(CalculateBaseStats().Vitality + CalculateBonusStats().DefenseBonus);
        }

        public virtual int GetDefensePercent()
        {
            // Defense percent combines the Dexterity total with DefenseBonusPercent.
            return CharacterSheet.GetDefensePercent(CalculateBaseStats().Dexterity +
                                                    CalculateBonusStats().DefenseBonusPercent);
        }

        public virtual int GetMagicAttack()
        {
            return CharacterSheet.GetMagicAttack(CalculateBaseStats().Magic + CalculateBonusStats().MagicAttackBonus);
        }

        public virtual int GetMagicDefense()
        {
            return CharacterSheet.GetMagicDefense(CalculateBaseStats().Spirit + CalculateBonusStats().MagicDefenseBonus);
        }

        public virtual int GetMagicDefensePercent()
        {
            return CharacterSheet.GetMagicDefensePercent(CalculateBonusStats().MagicDefenseBonusPercent);
        }

        /// <summary>
        /// Overload for a specific target, passing in that target's defense percent.
        /// </summary>
        public int GetAttackPercent(int targetDefensePercent)
        {
            return CharacterSheet.GetAttackPercent(targetDefensePercent, CalculateBonusStats().AttackPercentBonus);
        }

        public int GetDexterity()
        {
            // Unlike the other getters, this adds the sheet's own Dexterity itself. TurnTimer uses
            // it for speed.
            return CharacterSheet.BaseStats.Dexterity + CalculateBaseStats().Dexterity;
        }

        /// <summary>
        /// Recomputed from scratch on every getter call, starting from all-zero stats.
        /// </summary>
        private BaseStats CalculateBaseStats()
        {
            var baseStatsTotal = new BaseStats(0, 0, 0, 0, 0, 0, 0, 0);
            foreach (var statusEffect in StatusEffects)
            {
                baseStatsTotal = baseStatsTotal.AddBaseStats(statusEffect.BaseStats);
            }

            // An exact type test, so subclasses of PlayerCharacter get no hardware stats.
            if (CharacterSheet.GetType() == typeof(PlayerCharacter))
            {
                foreach (var expansionSlot in ((PlayerCharacter)CharacterSheet).Deck.GetAvailableExpansionSlots())
                {
                    // Empty slots are skipped.
                    if (expansionSlot.BaseHardware != null)
                    {
                        baseStatsTotal = baseStatsTotal.AddBaseStats(expansionSlot.BaseHardware.BaseStats);
                    }
                }
            }

            return baseStatsTotal;
        }
        
        private BonusStats CalculateBonusStats()
        {
            var bonusStatsTotal = new BonusStats(0, 0, 0, 0, 0, 0, 0);
            foreach (var statusEffect in StatusEffects)
            {
                bonusStatsTotal = bonusStatsTotal.AddBonusStats(statusEffect.BonusStats);
            }

            if (CharacterSheet.GetType() == typeof(PlayerCharacter))
            {
                var playerCharacter = (PlayerCharacter) CharacterSheet;
                // The deck's own bonus is added once, before the per-slot hardware bonuses.
                bonusStatsTotal = bonusStatsTotal.AddBonusStats(playerCharacter.Deck.BonusStats);
                
                foreach (var expansionSlot in playerCharacter.Deck.GetAvailableExpansionSlots())
                {
                    if (expansionSlot.BaseHardware != null)
                    {
                        bonusStatsTotal = bonusStatsTotal.AddBonusStats(expansionSlot.BaseHardware.BonusStats);
                    }
                }
            }

            return bonusStatsTotal;
        }

    }
}
