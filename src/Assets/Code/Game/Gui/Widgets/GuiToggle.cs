/*
 * Shows one of two labels for an on/off state and passes input focus to this object's Selectable.
 * Awake fills in both references that SetToggle and Select rely on.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Game.Gui.Widgets
{
    public class GuiToggle : JMMonoBehaviour
    {
        public string EnabledText = "Enabled";
        public string DisabledText = "Disabled";
        public bool ToggleState = false;

        public Selectable Selectable;
        public Text text;

        public void Awake()
        {
            // Keeps a Text that is already assigned; otherwise searches the children, inactive
            // ones included.
            text = text ?? GetComponentInChildren<Text>(true);
            
            Selectable = GetComponent<Selectable>();
        }

        public virtual void SetToggle(bool state)
        {
            ToggleState = state;
            text.text = state ? EnabledText : DisabledText;
        }

        public void Select()
        {
            ResetTriggers();
            Selectable.Select();
        }
    }
}
