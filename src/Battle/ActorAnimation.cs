/*
 * Holds the string names of Animator parameters and states, grouped into shared actor animations,
 * the battle GUI, the player, enemies and particular enemy kinds. Callers such as SetIdle look
 * these names up among the Animator's parameters, so each value must match the controller's
 * spelling exactly.
 */
namespace Code.Game.Battle
{
    public class ActorAnimation
    {
        /// <summary>
        /// Shared by all actors; Idle, IdleLowHealth, TakeDamage, Dodge and Defending are requested
        /// by Actor itself.
        /// </summary>
        public class Common
        {
            public const string Idle = "Idle";
            public const string IdleLowHealth = "IdleLowHealth";
            public const string TakeDamage = "TakeDamage";
            public const string MoveWindup = "MoveWindup";
            public const string MoveTowardsTarget = "MoveTowardsTarget";
            public const string MoveBackWindup = "MoveBackWindup";
            public const string MoveBack = "MoveBack";
            public const string Attack = "Attack";
            public const string Dodge = "Dodge";
            public const string Defending = "Defending";
            public const string Heal = "Heal";
            public const string AttackUp = "AttackUp";
            public const string DefenseUp = "DefenseUp";
            public const string PostAttackIdle = "PostAttackIdle";
            public const string PostMoveBack = "PostMoveBack";
        }

        public class BattleGui
        {
            public const string StartBattle = "StartBattle";
            public const string EndBattle = "EndBattle";
        }

        public class Player
        {
            public const string Victory = "Victory";
            public const string Death = "Death";
            public const string IntraveneCharge = "IntraveneCharge";
            public const string HardwireCharge = "HardwireCharge";
            public const string ShockwaveCharge = "ShockwaveCharge";
            /// <summary>
            /// These two values use underscores and differ from their field names, so search by
            /// value when renaming controller entries.
            /// </summary>
            public const string ElectroniwareAttack01 = "Electroniware_Attack_01";
            public const string CyberwareAttack01 = "Cyberware_Attack_01";
        }

        public class Enemy
        {
            public const string SpawnNewEnemy = "SpawnNewEnemy";
        }

        public class ArcologyBoss
        {
            public const string BrainDoubleAttack = "BrainDoubleAttack";
            public const string BrainShake = "BrainShake";
            public const string ArmsDoubleAttack = "ArmsDoubleAttack";
        }

        public class Pigdog
        {
            public const string RamChargeUp = "RamChargeUp";
            public const string RamAttack = "RamAttack";
            public const string PostRamAttack = "PostRamAttack";
            public const string PreDefending = "PreDefending";
            public const string PostDefending = "PostDefending";
        }

        /// <summary>
        /// Same value as Common.AttackUp, so both name one controller entry.
        /// </summary>
        public class Cyberdog
        {
            public const string AttackUp = "AttackUp";
        }
    }
}
