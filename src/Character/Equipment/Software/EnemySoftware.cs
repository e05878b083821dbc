/*
 * Software that enemies carry in their character sheet's SoftwareSlots. It is kept as its own type
 * so that enemy moves and player moves are separate lists of assets; an enemy's hit chance is the
 * AttackPercent of the software it uses.
 */
using System;

namespace Code.Game.Character.Equipment.Software
{
    [Serializable]
    public class EnemySoftware : BaseSoftware
    {
    }
}
