/*
 * Holds a battle character's numbers and the arithmetic done on them. BonusStats bundles flat and
 * percent bonuses whose getters read negative values as zero, and two bundles can be summed into a
 * fresh one. CharacterSheet keeps health, magic, money and a bonus move meter, and clamps every
 * health and magic change into range. The meter grows by the share of a target's maximum health
 * that a hit removed. The per-stat getters are virtual placeholders that log a warning and return
 * 0, so derived sheets supply the real figures, and the combined hit-percent formula calls back
 * into them.
 */
using System;
using UnityEngine;
using Code.Game.Character.Equipment;
using Code.Game.Battle.StatusEffects;
using Code.Utils;
using Code.Game.Character.Items;
using Code.Game.Character.Equipment.Software;

namespace Code.Game.Character {
    [System.Serializable]
    public class BonusStats
    {
        /// <summary>
        /// The constructor assigns every field through the setters with its own defaults of 0, so
        /// these initializers of 1 are replaced whenever it runs.
        /// </summary>
        [SerializeField] private int attackBonus = 1;
        [SerializeField] private int attackPercentBonus = 1;
        [SerializeField] private int defenseBonus = 1;
        [SerializeField] private int defenseBonusPercent = 1;
        [SerializeField] private int magicAttackBonus = 1;
        [SerializeField] private int magicDefenseBonus = 1;
        [SerializeField] private int magicDefenseBonusPercent = 1;

        public int AttackBonus
        {
            // A negative stored value reads as 0, so a negative bonus never lowers a stat through
            // this property, though the field keeps the raw number; the other getters follow the
            // same rule.
            get
            {
                if (this.attackBonus > 0)
                    return this.attackBonus;
                else
                    return 0;
            }
            set
            {
                this.attackBonus = value;
            }
        }

        public int AttackPercentBonus
        {
            get
            {
                if (this.attackPercentBonus > 0)
                    return this.attackPercentBonus;
                else
                    return 0;
            }
            set
            {
                this.attackPercentBonus = value;
            }
        }

        public int DefenseBonus
        {
            get
            {
                if (this.defenseBonus > 0)
                    return this.defenseBonus;
                else
                    return 0;
            }
            set
            {
                this.defenseBonus = value;
            }
        }

        public int DefenseBonusPercent
        {
            get
            {
                if (this.defenseBonusPercent > 0)
                    return this.defenseBonusPercent;
                else
                    return 0;
            }
            set
            {
                this.defenseBonusPercent = value;
            }
        }

        public int MagicAttackBonus
        {
            get
            {
                if (this.magicAttackBonus > 0)
                    return this.magicAttackBonus;
                else
                    return 0;
            }
            set
            {
                this.magicAttackBonus = value;
            }
        }

        public int MagicDefenseBonus
        {
            get
            {
                if (this.magicDefenseBonus > 0)
                    return this.magicDefenseBonus;
                else
                    return 0;
            }
            set
            {
                this.magicDefenseBonus = value;
            }
        }

        public int MagicDefenseBonusPercent
        {
            get
            {
                if (this.magicDefenseBonusPercent > 0)
                    return this.magicDefenseBonusPercent;
                else
                    return 0;
            }
            set
            {
                this.magicDefenseBonusPercent = value;
            }
        }

        /// <summary>
        /// Each argument goes through its property setter, so negatives are stored as given and
        /// later read as 0.
        /// </summary>
        public BonusStats(int attackBonus = 0, int attackPercentBonus = 0,
                          int defenseBonus = 0, int defenseBonusPercent = 0,
                          int magicAttackBonus = 0, int magicDefenseBonus = 0,
                          int magicDefenseBonusPercent = 0
           )
        {
            this.AttackBonus = attackBonus;
            this.AttackPercentBonus = attackPercentBonus;
            this.DefenseBonus = defenseBonus;
            this.DefenseBonusPercent = defenseBonusPercent;
            this.MagicAttackBonus = magicAttackBonus;
            this.MagicDefenseBonus = magicDefenseBonus;
            this.MagicDefenseBonusPercent = magicDefenseBonusPercent;
        }

        /// <summary>
        /// Builds a new instance and leaves both operands unchanged. Each sum uses the clamped
        /// getters, so attack 2 plus a stored -3 gives 2, not -1.
        /// </summary>
        public BonusStats AddBonusStats(BonusStats extraStats)
        {
            BonusStats newStats = new BonusStats();

            newStats.AttackBonus = this.AttackBonus + extraStats.AttackBonus;
            newStats.AttackPercentBonus = this.AttackPercentBonus + extraStats.AttackPercentBonus;
            newStats.DefenseBonus = this.DefenseBonus + extraStats.DefenseBonus;
            newStats.DefenseBonusPercent = this.DefenseBonusPercent + extraStats.DefenseBonusPercent;
            newStats.MagicAttackBonus = this.MagicAttackBonus + extraStats.MagicAttackBonus;
            newStats.MagicDefenseBonus = this.MagicDefenseBonus + extraStats.MagicDefenseBonus;
            newStats.MagicDefenseBonusPercent = this.MagicDefenseBonusPercent + extraStats.MagicDefenseBonusPercent;

            return newStats;
        }
    }
    
    [Serializable]
    public class CharacterSheet : JMScriptableObject
    {
        /// <summary>
        /// IncrementBonusMoveMeter caps the meter at this value and IsBonusMoveMeterFull compares
        /// against it.
        /// </summary>
        public const int BonusMoveMeterMax = 255;

        public bool IsPlayer;
        public BaseStats BaseStats = new BaseStats(0, 0, 0, 0, 0, 0, 0, 0);
        public string Name;

        public int Health = 100;
        public int HealthMax = 100;
        
        /// <summary>
        /// A float, so fractional gains from small hits accumulate between hits.
        /// </summary>
        public float BonusMoveMeter = 0;

        public int Magic = 100;
        public int MagicMax = 100;

        public int Money = 0;

        /// <summary>
        /// Each virtual getter here logs a warning and yields 0, so a sheet that does not override
        /// one reads that stat as zero instead of failing.
        /// </summary>
        public virtual int GetAttack(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetAttack should be implemented in the derived class");
            return 0;
        }

        public virtual int GetAttackPercent(int targetDefenseBonus)
        {
            Debug.LogWarning("GetAttackPercent should be implemented in the derived class");
            return 0;
        }
         
        public virtual int GetDefense(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetDefense should be implemented in the derived class");
            return 0;
        }

        public virtual int GetDefensePercent(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetDefensePercent should be implemented in the derived class");
            return 0;
        }

        public virtual int GetMagicAttack(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetMagicAttack should be implemented in the derived class");
            return 0;
        }

        public virtual int GetMagicDefense(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetMagicDefense should be implemented in the derived class");
            return 0;
        }

        public virtual int GetMagicDefensePercent(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetMagicDefensePercent should be implemented in the derived class");
            return 0;
        }

        /// <summary>
        /// Passes statusEffectBonus into the one-argument virtual GetAttackPercent, whose base
        /// parameter is named targetDefenseBonus, and adds this sheet's own defense percent taken
        /// with no status bonus.
        /// </summary>
        public int GetAttackPercent(int targetDefensePercent, int statusEffectBonus)
        {
            int attackPercent = this.GetAttackPercent(statusEffectBonus);
            int defensePercent = GetDefensePercent(0);

            // Example: Dexterity 10 gives Truncate(2.5) = 2; with attack percent 5, own defense
            // percent 3 and target defense percent 4, the result is 2 + 5 + 3 - 4 = 6. For a
            // player, own defense percent is also Dexterity/4, so Dexterity feeds two terms. The
            // result is not clamped and can be negative.
            return (int)((Math.Truncate((this.BaseStats.Dexterity / 4.0f)) + attackPercent) + defensePercent - targetDefensePercent);
        }

        /// <summary>
        /// The clamp keeps Health within 0..HealthMax, so overkill stops at 0 and a negative amount
        /// heals no further than the maximum.
        /// </summary>
        public void DecrementHealth(int amount)
        {
            this.Health = Mathf.Clamp(this.Health - amount, 0, this.HealthMax);
        }

        /// <summary>
        /// Healing past HealthMax is discarded by the same clamp.
        /// </summary>
        public void IncrementHealth(int amount)
        {
            this.Health = Mathf.Clamp(this.Health + amount, 0, this.HealthMax);
        }

        /// <summary>
        /// Magic uses the same 0..MagicMax clamp as health.
        /// </summary>
        public void DecrementMagic(int amount)
        {
            this.Magic = Mathf.Clamp(this.Magic - amount, 0, this.MagicMax);
        }

        public void IncrementMagic(int amount)
        {
            this.Magic = Mathf.Clamp(this.Magic + amount, 0, this.MagicMax);
        }

        /// <summary>
        /// The gain is the percentage of targetHealthMax that damageAmount represents, divided by a
        /// difficulty modifier and scaled by 2.55. Example: 20 damage to a 200-health target with
        /// modifier 2 gives onePercentHealth 2, then 20 / 2 / 2 = 5, so the gain is 12.75.
        /// </summary>
        public void IncrementBonusMoveMeter(int damageAmount, int targetHealthMax, bool playerIsTakingDamage)
        {
            

            var onePercentHealth = targetHealthMax / 100.0f;

            float difficultyMod;

            // The flag selects which global modifier applies, so player and enemy meters can fill
            // at different rates; a larger modifier slows filling.
            if (playerIsTakingDamage)
                difficultyMod = GameController.Instance.GlobalValues.BonusMeterModifierForPlayer;
            else
                difficultyMod = GameController.Instance.GlobalValues.BonusMeterModifierForEnemy;

            var onePercentModifier =  damageAmount / onePercentHealth / difficultyMod;
            
            // 2.55 is BonusMoveMeterMax / 100, turning a percentage into meter units, so a
            // full-health hit at modifier 1 fills the meter.
            var bonusChangeAmount = 2.55f * onePercentModifier;
            // Math.Min caps the meter, and any surplus gain is lost rather than carried over.
            this.BonusMoveMeter = Math.Min(this.BonusMoveMeter + bonusChangeAmount, CharacterSheet.BonusMoveMeterMax);
        }

        public void ResetBonusMoveMeter()
        {
            this.BonusMoveMeter = 0;
        }

        /// <summary>
        /// Because the increment caps at exactly 255, the meter reads full as soon as a gain
        /// reaches the cap.
        /// </summary>
        public bool IsBonusMoveMeterFull()
        {
            return this.BonusMoveMeter >= CharacterSheet.BonusMoveMeterMax;

        }
    }
}
