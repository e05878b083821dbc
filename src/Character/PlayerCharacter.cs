/*
 * Player sheet whose attack, defense and magic figures come from base stats plus status bonuses.
 * Attack percent and magic defense percent come from the deck's bonus stats instead. Init replaces
 * the deck, each bonus software entry and the inventory with copies, then initializes the deck and
 * inventory, so the stats and lists used in play belong to this character rather than to the
 * project assets.
 */
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.ScriptableObjects.Objectives;
using Code.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Character {
    [CreateAssetMenu(menuName = "Jack Move/Character/Player Character", order = 1)]
    [Serializable]
    public class PlayerCharacter : CharacterSheet
    {
        public string NameLong;
        public Deck Deck;
        public BaseSoftware AttackSoftware;
        public BaseSoftware CacheSoftware;
        public List<BaseSoftware> BonusSoftware = new List<BaseSoftware>();

        public List<Objective> Objectives = new List<Objective>();

        public List<BaseItem> QuestItems;

        public Inventory Inventory;

        public bool ShowSoftwareTutorial = true;
        public bool ShowHardwareTutorial = true;
        public bool ShowBattleTutorial = true;
        public bool ShowEncounterTutorial = true;

        /// <summary>
        /// Instantiate copies each ScriptableObject, so later changes land on the copy; calling
        /// Init again copies the copies. AttackSoftware and CacheSoftware keep their original
        /// references.
        /// </summary>
        public void Init()
        {
            Deck newDeck = UnityEngine.Object.Instantiate(this.Deck);
            this.Deck = newDeck;
            this.Deck.Initialize();

            // Entries are replaced in place, which keeps list order and count.
            for (int i = 0; i < this.BonusSoftware.Count; i++)
            {
                this.BonusSoftware[i] = UnityEngine.Object.Instantiate(this.BonusSoftware[i]);
                
            }

            Inventory newInventory = UnityEngine.Object.Instantiate(this.Inventory);
            this.Inventory = newInventory;
            this.Inventory.Initialize();
        }

        public override int GetAttack (int statusEffectBonus = 0)
        {
            return this.BaseStats.Strength + statusEffectBonus;
        }

        /// <summary>
        /// Ignores statusEffectBonus and takes the deck's AttackPercentBonus, which reads negatives
        /// as 0.
        /// </summary>
        public override int GetAttackPercent(int statusEffectBonus = 0)
        {
            return this.Deck.BonusStats.AttackPercentBonus;
        }
        
        public override int GetDefense(int statusEffectBonus = 0)
        {
            return this.BaseStats.Vitality + statusEffectBonus;
        }

        public override int GetDefensePercent(int statusEffectBonus = 0)
        {
            // The int cast truncates: Dexterity 10 with bonus 3 gives 13 / 4.0 = 3.25, which is
            // returned as 3.
            return (int)((this.BaseStats.Dexterity + statusEffectBonus) / 4.0f) + 0;
        }
        
        public override int GetMagicAttack(int statusEffectBonus = 0)
        {
            return this.BaseStats.Magic + statusEffectBonus;
        }

        public override int GetMagicDefense(int statusEffectBonus = 0)
        {
            return this.BaseStats.Spirit + statusEffectBonus;
        }

        /// <summary>
        /// Like GetAttackPercent, this takes the deck's value and ignores the status bonus.
        /// </summary>
        public override int GetMagicDefensePercent(int statusEffectBonus = 0)
        {
            return this.Deck.BonusStats.MagicDefenseBonusPercent;
        }
    }


}
