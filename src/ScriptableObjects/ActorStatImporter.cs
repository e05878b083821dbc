/*
 * Asset that stores three spreadsheet CSV export addresses, for character stats, enemy software
 * and player software, next to lists of enemy characters, enemy software and player software.
 */
using System;
using System.Collections.Generic;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.ScriptableObjects
{
    public class ActorStatImporter : ScriptableObject
    {
        /// <summary>
        /// Each default address ends with the current UTC time, read when the field initialiser
        /// runs, so the text differs between constructions.
        /// </summary>
        public string CharacterSheetUrl = "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/pub?gid=0&single=true&output=csv&t="+DateTime.UtcNow;
        public string EnemySoftwareUrl = "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/pub?gid=1234061842&single=true&output=csv&t="+DateTime.UtcNow;
        public string PlayerSoftwareUrl = "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/pub?gid=457766958&single=true&output=csv&t="+DateTime.UtcNow;
        public List<EnemyCharacter> Enemies;
        public List<EnemySoftware> EnemySoftware;
        public List<BaseSoftware> PlayerSoftware;
    }
}
