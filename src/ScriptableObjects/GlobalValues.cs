/*
 * Shared tuning asset for battle scaling and caps, movement fractions, damage-shake settings,
 * battle text and actor tint colours, and display times for objectives and locations. The Odin
 * BoxGroup attributes only arrange the fields into named boxes in the inspector and leave the
 * values unchanged.
 */
using Code.Game.Character;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.ScriptableObjects
{
    public class GlobalValues : ScriptableObject
    {
        [BoxGroup("Misc")]
        public Animator DialogPortraitAnimatorController;

        [BoxGroup("Battle numbers")]
        public float PhysicalPowerLevelScaler = 0.01f;
        [BoxGroup("Battle numbers")]
        public int MaximumVitality = 50;
        [BoxGroup("Battle numbers")]
        public int MaximumSpirit = 50;
        [BoxGroup("Battle numbers")]
        public float BonusMeterModifierForPlayer = 2;
        [BoxGroup("Battle numbers")]
        public float BonusMeterModifierForEnemy = 5;

        /// <summary>
        /// Range(0,1) limits the inspector slider to fractions from zero to one, but values set
        /// from code are not clamped.
        /// </summary>
        [BoxGroup("Move to")]
        [Range(0,1)]
        public float MoveToNear = 0.6f;
        [BoxGroup("Move to")]
        [Range(0,1)]
        public float MoveToFar = 0.4f;

        [BoxGroup("Damage shake")]
        public float TakeDamageTime = 10;
        [BoxGroup("Damage shake")]
        public float TakeDamageAmount = 5;
        [BoxGroup("Damage shake")]
        public int TakeDamageVibrato = 15;

        [BoxGroup("Battle colors")]
        public Color32 DamageTextColour = UnityEngine.Color.red;
        [BoxGroup("Battle colors")]
        public Color32 RegenerationTextColour = UnityEngine.Color.green;
        [BoxGroup("Battle colors")]
        public Color32 DataRegenerationTextColour = new Color32(53, 182, 250, 255);
        /// <summary>
        /// The Color has channels 1, 0.7 and 0.7 with alpha 1, and it is converted implicitly to
        /// Color32, so it is stored as byte channels with full alpha.
        /// </summary>
        [BoxGroup("Battle colors")]
        public Color32 ActorDamageColour = new Color(1, 0.7f, 0.7f);
        [BoxGroup("Battle colors")]
        public Color32 ActorSelectColour = UnityEngine.Color.green;
        [BoxGroup("Battle colors")]
        public Color32 ActorBackLineColour = UnityEngine.Color.white;

        [BoxGroup("Objectives")]
        public float TimeToShowObjective = 3;

        /// <summary>
        /// Without a BoxGroup this field appears outside the named boxes.
        /// </summary>
        public float TimeToShowLocation = 4;

    }
}
