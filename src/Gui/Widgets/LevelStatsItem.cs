/*
 * Shows one stat as a "from" value and, once the value changes, a "to" value with an increase
 * marker. Start hides the "to" value and the marker until a change is seen.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class LevelStatsItem : MonoBehaviour
    {
        public Text FromText;
        public Text ToText;
        public Image IncreasedImage;

        private int startingStat;

        public void Start()
        {
            ToText.gameObject.SetActive(false);
            IncreasedImage.gameObject.SetActive(false);
        }

        public void SetStat(int stat)
        {
            FromText.text = stat.ToString();
            startingStat = stat;
        }

        public void UpdateStat(int newStat)
        {
            // Zero means no baseline yet: the first value received becomes the "from" value, and
            // no change is shown. For example, UpdateStat(12) then UpdateStat(14) shows 12 → 14.
            if(startingStat == 0)
            {
                FromText.text = newStat.ToString();
                startingStat = newStat;
                return;
            }

            if(newStat != startingStat)
            {
                ToText.text = newStat.ToString();
                ToText.gameObject.SetActive(true);
                IncreasedImage.gameObject.SetActive(true);
            }
        }
    }
}
