/*
 * Enemy sheet whose attack and percent defenses are fixed per-asset values. Its defense and magic
 * figures come from base stats plus the status-effect bonus.
 */
using Code.Game.Battle.StatusEffects;
using Code.Game.Character.Equipment.Software;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Character
{
    [CreateAssetMenu(menuName = "Jack Move/Character/Enemy Character", order = 2)]
    public class EnemyCharacter : CharacterSheet
    {
        public int Attack;
        public int DefensePercent;
        public int MagicDefensePercent;
        
        public List<EnemySoftware> SoftwareSlots = new List<EnemySoftware>();
        public List<StatusEffectType> StatusEffectTypes = new List<StatusEffectType>();

        /// <summary>
        /// Uses the flat Attack field plus the status bonus, not Strength as the player sheet does.
        /// </summary>
        public override int GetAttack(int statusEffectBonus = 0)
        {
            return this.Attack + statusEffectBonus;
        }

        /// <summary>
        /// Warns and returns 0, so the inherited two-argument GetAttackPercent gets 0 for this term
        /// on enemies.
        /// </summary>
        public override int GetAttackPercent(int statusEffectBonus = 0)
        {
            Debug.LogWarning("GetAttackPercent should be called on software");
            return 0;
        }

        public override int GetDefense(int statusEffectBonus = 0)
        {
            return this.BaseStats.Vitality + statusEffectBonus;
        }

        /// <summary>
        /// Ignores statusEffectBonus and returns the fixed field; GetMagicDefensePercent does the
        /// same.
        /// </summary>
        public override int GetDefensePercent(int statusEffectBonus = 0)
        {
            return this.DefensePercent;
        }

        public override int GetMagicAttack(int statusEffectBonus = 0)
        {
            return this.BaseStats.Magic + statusEffectBonus;
        }

        public override int GetMagicDefense(int statusEffectBonus = 0)
        {
            return this.BaseStats.Spirit + statusEffectBonus;
        }

        public override int GetMagicDefensePercent(int statusEffectBonus = 0)
        {
            return this.MagicDefensePercent;
        }
    }
}
