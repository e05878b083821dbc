/*
 * Switches an icon between five states (enabled, disabled, new, old and unavailable), each shown
 * by its own GameObject. Every method activates exactly one of the five and deactivates the other
 * four, so the icon shows a single state whatever was set before. All five fields must be
 * assigned, or the calls throw.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class RamUsageIcon : MonoBehaviour
    {
        public GameObject EnabledImage;
        public GameObject DisabledImage;
        public GameObject NewImage;
        public GameObject OldImage;
        public GameObject Unavailable;

        public void Enable()
        {
            EnabledImage.SetActive(true);
            DisabledImage.SetActive(false);
            NewImage.SetActive(false);
            OldImage.SetActive(false);
            Unavailable.SetActive(false);
        }

        public void Disable()
        {
            EnabledImage.SetActive(false);
            DisabledImage.SetActive(true);
            NewImage.SetActive(false);
            OldImage.SetActive(false);
            Unavailable.SetActive(false);
        }

        public void SetNew()
        {
            EnabledImage.SetActive(false);
            DisabledImage.SetActive(false);
            NewImage.SetActive(true);
            OldImage.SetActive(false);
            Unavailable.SetActive(false);
        }

        public void SetOld()
        {
            EnabledImage.SetActive(false);
            DisabledImage.SetActive(false);
            NewImage.SetActive(false);
            OldImage.SetActive(true);
            Unavailable.SetActive(false);
        }

        public void SetUnavailable()
        {
            EnabledImage.SetActive(false);
            DisabledImage.SetActive(false);
            NewImage.SetActive(false);
            OldImage.SetActive(false);
            Unavailable.SetActive(true);
        }
    }
}
