/*
 * Holds one language's strings in six lists, one per string type, and builds from them a lookup by
 * type, then by Id. LoadLocalisedStrings must run before LocalisedStringsForType is read, because
 * that lookup is not serialised and starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.ScriptableObjects.Localisation
{
    [Serializable]
    public class LocalisedString
    {
        public string Id;
        public int Order;
        public string MetaId;
        public string String;
    }
    
    public class LocalisedStringDatabase : ScriptableObject
    {
        public List<LocalisedString> TitleStrings = new();
        public List<LocalisedString> BodyStrings = new();
        public List<LocalisedString> ShortObjectiveStrings = new();
        public List<LocalisedString> LongObjectiveStrings = new();
        public List<LocalisedString> DescriptionStrings = new();
        public List<LocalisedString> GuiStrings = new();

        [ReadOnly]
        public CountryCode CountryCode;

        /// <summary>
        /// Rebuilt at runtime, with one key for each of the six StringType values loaded below.
        /// </summary>
        [NonSerialized] public Dictionary<StringType, Dictionary<string, LocalisedString>> LocalisedStringsForType = new();

        public void LoadLocalisedStrings()
        {
            // Cleared first so that a second call does not throw when it adds a type key again.
            LocalisedStringsForType.Clear();

            loadStringsForType(StringType.Title, TitleStrings);
            loadStringsForType(StringType.Body, BodyStrings);
            loadStringsForType(StringType.ShortObjective, ShortObjectiveStrings);
            loadStringsForType(StringType.LongObjective, LongObjectiveStrings);
            loadStringsForType(StringType.Description, DescriptionStrings);
            loadStringsForType(StringType.Gui, GuiStrings);
        }

        private void loadStringsForType(StringType stringType, List<LocalisedString> localisedStrings)
        {
            var dict = new Dictionary<string, LocalisedString>();
            if (localisedStrings.Count > 0)
            {
                // Ids must be unique and non-null within one list, or ToDictionary throws; an
                // empty list still gets an empty dictionary, so every type key is always present.
                dict = localisedStrings.ToDictionary(pair => pair.Id, pair => pair);
            }
            LocalisedStringsForType.Add(stringType, dict);
        }
    }
}
