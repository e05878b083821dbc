/*
 * Gives a selectable list entry or button its interface sounds: the select sound when it gets the
 * focus and the confirm sound when it is submitted. Lists whose screen plays its own sounds remove
 * this component from their entries.
 */
using Code.Utils;
using UnityEngine.EventSystems;

namespace Code.Game.Gui.Behaviours
{
    public class GuiSounds : JMMonoBehaviour, ISelectHandler, ISubmitHandler
    {
        public void OnSelect(BaseEventData eventData)
        {
            AudioController.Instance.PlayGuiSfx(GuiSFX.Select);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            AudioController.Instance.PlayGuiSfx(GuiSFX.Confirm);
        }
    }
}
