/*
 * One entry of the turn order panel: the name of the actor whose turn it stands for. Selecting an
 * actor in battle highlights all of its entries.
 */
using Code.Game.Battle;
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Battle
{
    public class TurnOrderIcon : JMMonoBehaviour
    {
        public Actor Actor;
        public Text Text;

        public void SetActor(Actor actor)
        {
            Actor = actor;
            Text.text = actor.CharacterSheet.Name;
            Deselect();
        }

        public void Select()
        {
            ResetTriggers();
            SetAnimation(GuiAnimation.Highlighted);
        }

        public void Deselect()
        {
            ResetTriggers();
            SetAnimation(GuiAnimation.Normal);
        }
    }
}
