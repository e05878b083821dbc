/*
 * Project-wide settings asset holding initial map names per build type, start-mode flags, normal
 * and debug player sheets and session templates, the initial country code, fonts and a GUI
 * divider.
 */
using UnityEngine;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.Character;
using Code.Game.Session;

namespace Code.Game.ScriptableObjects
{
    public class JMSettings : ScriptableObject
    {
        public string Version = "0.0.26";
        /// <summary>
        /// These are hidden from the default inspector but still serialized, and
        /// SessionManager.getInitialMap chooses among the three.
        /// </summary>
        [HideInInspector]
        public string EditorInitialMap;
        [HideInInspector]
        public string DebugInitialMap;
        [HideInInspector]
        public string ProductionInitialMap;
        public bool StartFromMenu;
        public bool StartFromAutoSave;
        public bool KioskMode;
        public CountryCode InitialCountryCode;
        public PlayerCharacter PlayerCharacterSheet;
        public PlayerCharacter DebugPlayerCharacterSheet;
        public SessionData SessionData;
        public SessionData DebugSessionData;
        public Font Font4Px;
        public Font Font8Px;
        public Font Font8PxReadable;
        public Font Font5Px;
        public float GuiDivider = 320;
    }
}
