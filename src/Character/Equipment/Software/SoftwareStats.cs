/*
 * Serializable software progression data: experience, level starting at 1, a default cap of 3, and
 * an experience multiplier.
 */
using System;

namespace Code.Game.Character.Equipment.Software
{
    [Serializable]
    public class SoftwareStats
    {
        public int Experience;
        public int Level = 1;
        public int MaxLevel = 3;
        public float RequiredExperienceMultiplier = 1;
    }
}
