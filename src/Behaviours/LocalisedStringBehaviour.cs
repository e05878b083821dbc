/*
 * At Start, fills a UI Text with the localised string looked up by StringType and LocalisedString.
 * If no Text is assigned, it uses the Text on the same object.
 */
using Code.Game.Attributes;
using Code.Game.ScriptableObjects.Localisation;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Behaviours
{
    public class LocalisedStringBehaviour : MonoBehaviour
    {
        public Text Text;

        public StringType StringType = StringType.Gui;

        [LocalisedString]
        public string LocalisedString;
        
        public void Start()
        {
            if (Text == null)
            {
                Text = GetComponent<Text>();
            }

            // If no Text is found, the component leaves everything unchanged.
            if (Text != null)
            {
                Text.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType,LocalisedString);
            }
        }
    }
}
