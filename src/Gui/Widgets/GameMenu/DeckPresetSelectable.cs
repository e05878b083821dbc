/*
 * Deck preset button in the equip tab. It marks itself as the active preset by swapping its whole
 * animator controller. It wires explicit left, right and down navigation to its neighbours and the
 * done button. Whenever the event system selects it, it stores its Selectable in the owning
 * EquipTabContent as the last selected preset.
 */
using Code.Game.Character.Equipment;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class DeckPresetSelectable : JMMonoBehaviour, ISelectHandler
    {
        public Image CurrentActive;
        public int PresetIndex;
        public Selectable Selectable;

        public RuntimeAnimatorController DeckPresetNormalController;
        public RuntimeAnimatorController DeckPresetSelectedController;

        public EquipTabContent EquipTabContent;

        private void Awake()
        {
            Animator = GetComponent<Animator>();
            Selectable = GetComponent<Selectable>();
        }

        /// <summary>
        /// Replacing the controller, rather than firing a trigger, changes the whole animation set;
        /// SetNotCurrentActive puts the normal one back.
        /// </summary>
        public void SetAsCurrentActive()
        {
            Animator.runtimeAnimatorController = DeckPresetSelectedController;
        }

        public void SetNotCurrentActive()
        {
            Animator.runtimeAnimatorController = DeckPresetNormalController;
        }

        /// <summary>
        /// Explicit mode turns off Unity's automatic navigation. A null left or right neighbour
        /// therefore blocks movement at that end of the row, and up always goes nowhere.
        /// </summary>
        public void SetNavigation(Selectable deckPresetToLeft, Selectable deckPresetToRight, Selectable doneButton)
        {
            var navigation = new Navigation();
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnLeft = deckPresetToLeft;
            navigation.selectOnRight = deckPresetToRight;
            navigation.selectOnUp = null;
            navigation.selectOnDown = doneButton;

            Selectable.navigation = navigation;
        }

        /// <summary>
        /// Runs on every selection, including selection by navigation, so LastSelectedPreset always
        /// tracks the most recent preset focused.
        /// </summary>
        public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            EquipTabContent.LastSelectedPreset = Selectable;
        }
    }
}
