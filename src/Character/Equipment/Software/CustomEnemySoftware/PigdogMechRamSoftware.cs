/*
 * Extends EnemySoftware with a single public AnimationCurve field, RamMovementCurve, and adds no
 * behaviour of its own.
 */
using UnityEngine;

namespace Code.Game.Character.Equipment.Software.CustomEnemySoftware
{
    public class PigdogMechRamSoftware : EnemySoftware
    {
        public AnimationCurve RamMovementCurve;
    }
}
