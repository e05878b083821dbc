/*
 * Types out a string one step every 0.04 seconds, drawing the typed part in Color and the rest in
 * a fully transparent colour. Because the whole string is always present, the layout does not
 * shift as text appears. Icon names from the TextPic's inspector list are masked with runs of '%'
 * before typing, and their positions are stored. While typing, each masked run is restored in full
 * when the cursor reaches it; SetFullText restores them all at once. isDirty stays true while text
 * is still being typed. With UseEvents set, the ticker also follows TextTickerChangeEvent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Code.Events;
using Code.Events.EventTypes.Gui;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Code.Game.Gui.Widgets
{
    public class TextTicker : JMMonoBehaviour
    {
        public bool UseEvents;
        public Color Color = Color.blue;
        public Text text;
        public TextPic TextPic;
        public AudioSource AudioSource;

        private bool isDirty;
        private string newText = string.Empty;
        private string tempText;
        private IEnumerator updateCoroutine;
        private List<string> iconKeys = new List<string>();
        private List<IconReplacement> iconReplacements = new List<IconReplacement>();

        private void Awake()
        {
            updateCoroutine = updateTextAndWait();
            iconReplacements.Clear();

            if (text == null)
            {
                text = gameObject.GetComponentInChildren<Text>();
            }

            if (text != null)
            {
                // The starting colour comes from the Text's material and replaces the inspector
                // value.
                Color = text.material.color;
                text.supportRichText = true;
            }

            if (TextPic != null)
            {
                iconKeys.AddRange(TextPic.inspectorIconList.Select(il => il.name).ToList());
            }

            if (text != null && text.text != string.Empty)
            {
                // Text already present on the label is typed out as soon as the object wakes.
                UpdateTicker(text.text);
            }

            if (this.UseEvents)
            {
                this.AddListener<TextTickerChangeEvent>(UpdateTickerByEvent);
            }
        }

        public void UpdateTicker(string inputText)
        {
            iconReplacements.Clear();

            // An inactive object starts no coroutine, so the new text waits and isDirty stays
            // true.
            if (gameObject.activeInHierarchy && updateCoroutine != null)
            {
                StopCoroutine(updateCoroutine);
            }

            if (text != null)
            {
                // Clears the label so the previous text is not left showing if no coroutine
                // starts.
                text.text = string.Empty;
            }

            newText = inputText;
            newText = substituteIcons(newText);
            isDirty = true;

            if (gameObject.activeInHierarchy)
            {
                updateCoroutine = updateTextAndWait();
                StartCoroutine(updateCoroutine);
            }
        }

        public void UpdateTickerByEvent(TextTickerChangeEvent textChangeEvent)
        {
            UpdateTicker(textChangeEvent.Text);
        }

        public bool IsTextFinished()
        {
            return !isDirty;
        }

        public void SetFullText()
        {
            StopCoroutine(updateCoroutine);

            if (text != null)
            {
                newText = resubstituteIcons(newText);
                // Appending "FF" to the six-digit RGB string gives an opaque RRGGBBAA colour tag.
                text.text = string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(Color) + "FF", newText);
            }

            isDirty = false;
            iconReplacements.Clear();
        }

        public IEnumerator updateTextAndWait()
        {
            // The loop runs up to Length inclusive, so the last step shows the whole string with
            // an empty hidden part.
            for (var i = 0; i <= newText.Length; i++)
            {
                // Sound plays only on even steps, so every other step ticks.
                if (i % 2 == 0)
                {
                    playTextTick();
                }

                // Positions index the masked string, which has the same length as the input
                // because each icon name was replaced by an equal number of '%' characters.
                var ir = iconReplacements.FirstOrDefault(replacement => replacement.Position == i);

                if (ir != null)
                {
                    if (i == ir.Position)
                    {
                        var newTest = new StringBuilder(newText);
                        newTest.Remove(i, ir.IconKey.Length);
                        newTest.Insert(i, ir.IconKey);
                        newText = newTest.ToString();
                        // Moves the cursor past the whole icon name so the icon appears in one
                        // step. Example: a 5-character key at position 3 sets i to 8, so this step
                        // shows the first 8 characters with the icon complete.
                        i = i + ir.IconKey.Length;
                    }
                }                

                // The hidden remainder uses colour 00000000, whose alpha is zero.
                tempText = string.Format("<color=#{0}>{1}</color><color=#{2}>{3}</color>", ColorUtility.ToHtmlStringRGB(Color) + "FF", newText.Substring(0, i), "00000000", newText.Substring(i));

                if (text != null)
                {
                    text.text = tempText;                    
                }

                yield return new WaitForSeconds(0.04f);
            }

            // Cleared only after the final step; IsTextFinished reports this flag.
            isDirty = false;
        }

        private string substituteIcons(string theText)
        {
            iconReplacements.Clear();

            foreach (var key in iconKeys)
            {
                var index = 0;

                // Each pass finds the first unmasked occurrence and masks it, so the next pass
                // finds the next one; every occurrence of every key is recorded.
                while ((index = theText.IndexOf(key)) != -1)
                {
                    iconReplacements.Add(new IconReplacement { Position = index, IconKey = key });

                    // Using the same length keeps every stored position valid against the original
                    // text.
                    string tempString = new string('%', key.Length);
                    StringBuilder tempStringBuilder = new StringBuilder(theText);
                    tempStringBuilder.Remove(index, key.Length);
                    tempStringBuilder.Insert(index, tempString);
                    theText = tempStringBuilder.ToString();
                }
            }

            return theText;
        }

        private string resubstituteIcons(string theText)
        {
            // Positions stay correct while restoring because each masked run is exactly as long as
            // its icon key.
            foreach(var ir in iconReplacements)
            {
                var newTest = new StringBuilder(theText);
                newTest.Remove(ir.Position, ir.IconKey.Length);
                newTest.Insert(ir.Position, ir.IconKey);
                theText = newTest.ToString();
            }

            return theText;
        }

        private void playTextTick()
        {
            if (AudioSource != null)
            {
                AudioSource.PlayOneShot(AudioSource.clip);
            }
        }
    }

    public class IconReplacement
    {
        public int Position;
        public string IconKey;
    }
}
