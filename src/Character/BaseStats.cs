/*
 * Holds a character's core attributes plus experience, level, max level and XP multiplier as
 * Unity-serialised fields, and combines two sets into a new one. Each setter stores the raw value,
 * negatives included, and each getter clamps on read. The eight main stats read as 0 when not
 * positive, while MaxLevel and XpMultiplier read as 1. The constructor fills only the eight stats,
 * leaving maxLevel at 0 and xpMultiplier at 1.
 */
using UnityEngine;

namespace Code.Game.Character {
    [System.Serializable]
    public class BaseStats {
        [SerializeField] int strength = 0;
        public int Strength {
            get {
                // Clamping happens on read, so a stored -3 stays in the serialised field but
                // Strength returns 0.
                return strength > 0 ? strength : 0;
            }
            set {
                strength = value;
            }
        }

        [SerializeField] int vitality = 0;
        public int Vitality {
            get {
                return vitality > 0 ? vitality : 0;
            }
            set {
                vitality = value;
            }
        }

        [SerializeField] int spirit = 0;
        public int Spirit {
            get {
                return spirit > 0 ? spirit : 0;
            }
            set {
                spirit = value;
            }
        }

        [SerializeField] int dexterity = 0;
        public int Dexterity {
            get {
                return dexterity > 0 ? dexterity : 0;
            }
            set {
                dexterity = value;
            }
        }

        [SerializeField] int magic = 0;
        public int Magic {
            get {
                return magic > 0 ? magic : 0;
            }
            set {
                magic = value;
            }
        }

        [SerializeField] int luck = 0;
        public int Luck {
            get {
                return luck > 0 ? luck : 0;
            }
            set {
                luck = value;
            }
        }

        [SerializeField] int experience = 0;
        public int Experience {
            get {
                return experience > 0 ? experience : 0;
            }
            set {
                experience = value;
            }
        }

        [SerializeField] int level = 0;
        public int Level {
            get {
                return level > 0 ? level : 0;
            }
            set {
                level = value;
            }
        }

        [SerializeField] int maxLevel = 0;
        public int MaxLevel {
            get {
                // A stored 0 or negative value reads as 1, so MaxLevel is never below 1.
                return maxLevel > 0 ? maxLevel : 1;
            }
            set {
                maxLevel = value;
            }
        }
        
        /// <summary>
        /// Unlike the other fields this one starts at 1, and neither the constructor nor
        /// AddBaseStats assigns it, so combined stats keep the default 1.
        /// </summary>
        [SerializeField] int xpMultiplier=1;
        public int XpMultiplier {
            get {
                return xpMultiplier > 0 ? xpMultiplier : 1;
            }
            set {
                xpMultiplier = value;
            }
        
        }

        
        
        public BaseStats(int strength = 0, int vitality = 0, int spirit = 0, int dexterity = 0, int magic = 0, int luck = 0, int experience = 0, int level = 0) {
            Strength = strength;
            Vitality = vitality;
            Spirit = spirit;
            Dexterity = dexterity;
            Magic = magic;
            Luck = luck;
            Experience = experience;
            Level = level;
            
        }

        /// <summary>
        /// Builds a fresh object and changes neither input. The eight stats add the clamped getter
        /// values, so a stored strength of -3 plus an extra 4 gives 4, not 1. MaxLevel instead adds
        /// the raw fields, so 0 plus 5 stores 5, while 0 plus 0 stores 0, which then reads back as
        /// 1. The object initializer runs after the all-zero constructor, so its values are the
        /// ones kept.
        /// </summary>
        public BaseStats AddBaseStats(BaseStats extraStats) {
            return new BaseStats(0, 0, 0, 0, 0, 0, 0, 0) {
                Strength = Strength + extraStats.Strength,
                Vitality = Vitality + extraStats.Vitality,
                Spirit = Spirit + extraStats.Spirit,
                Dexterity = Dexterity + extraStats.Dexterity,
                Magic = Magic + extraStats.Magic,
                Luck = Luck + extraStats.Luck,
                Experience = Experience + extraStats.Experience,
                Level = Level + extraStats.Level,
                MaxLevel = maxLevel + extraStats.maxLevel
            };
        }
    }
}
