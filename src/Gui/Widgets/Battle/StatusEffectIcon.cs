/*
 * One icon in a row of status effect icons, standing for one StatusEffectType. The row shows it by
 * activating its object; its Animator plays the "Normal" animation once shown.
 */
using Code.Game.Battle.StatusEffects;
using Code.Utils;

namespace Code.Game.Gui.Widgets.Battle
{
    public class StatusEffectIcon : JMMonoBehaviour
    {
        public StatusEffectType StatusEffectType;
    }
}
