/*
 * Rebuilds the done/cancel button's navigation each time the button is selected. Left and right go
 * to fixed neighbours, and Up goes to EquipTabContent.LastSelectedPreset as it stands at that
 * moment, so moving up returns to the last chosen preset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class SoftwareInstallDoneCancelButton : MonoBehaviour, ISelectHandler {
        public Selectable Selectable;
        public Selectable SelectableOnLeft;
        public Selectable SelectableOnRight;
        public EquipTabContent EquipTabContent;

        public void Awake() {
            Selectable = GetComponent<Selectable>();
        }

        public void OnSelect(BaseEventData eventData) {
            var newBrainSoftwareSelectableNavigation = new Navigation {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = SelectableOnLeft,
                selectOnRight = SelectableOnRight,
                selectOnUp = EquipTabContent.LastSelectedPreset
            };

            Selectable.navigation = newBrainSoftwareSelectableNavigation;
        }
    }
}
