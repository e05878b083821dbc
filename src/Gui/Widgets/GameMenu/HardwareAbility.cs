/*
 * Labels a hardware ability entry, caching its Animator and first child Text when the object
 * awakes.
 */
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class HardwareAbility : JMMonoBehaviour
    {
        public Text Text;

        public void Awake()
        {
            Animator = GetComponent<UnityEngine.Animator>();
            Text = GetComponentInChildren<Text>();
        }

        public void Enable(string abilityName)
        {
           
        }

        public void Disable()
        {

        }
    }
}
