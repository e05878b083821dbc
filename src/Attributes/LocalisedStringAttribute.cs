/*
 * Marks a field that holds the Id of a localised string of the given type, for the inspector. The
 * optional fields name the field whose value is the key, and the field that filters by MetaId.
 */
using System;
using Code.Game.ScriptableObjects.Localisation;

namespace Code.Game.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalisedStringAttribute : Attribute
    {
        public StringType StringType;
        public string KeyField;
        public string MetaFilterField;

        public LocalisedStringAttribute()
        {
        }

        public LocalisedStringAttribute(StringType stringType, string keyField = null, string metaFilterField = null)
        {
            StringType = stringType;
            KeyField = keyField;
            MetaFilterField = metaFilterField;
        }
    }
}
