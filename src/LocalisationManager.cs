/*
 * Loads one localised string database at start, chosen by the settings' initial country code, and
 * answers lookups by string type and id. Start keeps the object across scenes and loads the
 * database, so lookups depend on Start having run. The static helpers return every value of the
 * country-code and string-type enums.
 */
using System;
using Code.Game.ScriptableObjects;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.Session;
using Code.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game
{
    public class LocalisationManager : SingletonMonoBehaviour<LocalisationManager>
    {
        /// <summary>
        /// TopLevelFolder is the project asset path. Resources.Load takes a path relative to a
        /// Resources folder, which is why TopLevelResourcesFolder drops that prefix.
        /// </summary>
        public const string TopLevelFolder = "Assets/Resources/Data/Localisation";
        public const string TopLevelResourcesFolder = "Data/Localisation";

        [ReadOnly] public LocalisedStringDatabase LocalisedStringDatabase;

        public JMSettings GameSettings;
        // Don't instanciate
        public void Start()
        {
            DontDestroyOnLoad(this);
            LoadLocalisedStringsForGlobalCountryCode();
        }

        public string GetStringForTypeAndId(StringType stringType, string Id)
        {
            // Both dictionary levels are checked, so a missing type or a missing id returns null
            // instead of throwing.
            if (LocalisedStringDatabase.LocalisedStringsForType.ContainsKey(stringType) && LocalisedStringDatabase.LocalisedStringsForType[stringType].ContainsKey(Id))
                return LocalisedStringDatabase.LocalisedStringsForType[stringType][Id].String;

            return null;
        }

        public LocalisedString GetLocalisedStringForTypeAndId(StringType stringType, string Id)
        {
            // This is the same two-level check as GetStringForTypeAndId, but it returns the whole
            // entry instead of its String.
            if (LocalisedStringDatabase.LocalisedStringsForType.ContainsKey(stringType) && LocalisedStringDatabase.LocalisedStringsForType[stringType].ContainsKey(Id))
                return LocalisedStringDatabase.LocalisedStringsForType[stringType][Id];

            return null;
        }

        public String ReplacePlayerNameTemplates(String value)
        {
            // Every occurrence of the bare word Protagonist is replaced, as well as the bracketed
            // tag. Both become the character sheet's name.
            value = value.Replace("Protagonist", SessionManager.Instance.SessionData.PlayerCharacterSheet.Name);
            // New Pokemon like data driven approach
            value = value.Replace("[player_name]", SessionManager.Instance.SessionData.PlayerCharacterSheet.Name);
            return value;
        }

        #region Loading to game
        void LoadLocalisedStringsForGlobalCountryCode()
        {
            CountryCode globalCountryCode = GameSettings.InitialCountryCode;

            // The asset is named after the country code's enum name, so the path is
            // Data/Localisation/ followed by that name.
            string path = string.Format("{0}/{1}", TopLevelResourcesFolder, globalCountryCode);
            Debug.Log(path);
            LocalisedStringDatabase = Resources.Load<LocalisedStringDatabase>(path);
            Debug.Log(LocalisedStringDatabase);

            LocalisedStringDatabase.LoadLocalisedStrings();
        }
        #endregion

        public static CountryCode[] GetCountryCodes()
        {
            // Enum.GetValues returns an untyped Array, and the cast turns it into a typed array of
            // every declared value.
            return (CountryCode[])Enum.GetValues(typeof(CountryCode));
        }

        public static StringType[] GetStringTypes()
        {
            return (StringType[])Enum.GetValues(typeof(StringType));
        }

    }
}
