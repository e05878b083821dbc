/*
 * Copies a backdrop set's five sprite layers, from sky to near, onto five matching renderers. A
 * null set is ignored entirely, so the previous set and its sprites stay in place. Otherwise each
 * layer is either filled with its sprite or hidden when it has no sprite.
 */
using Code.Game.ScriptableObjects.Battle;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class BattleBackdrop : MonoBehaviour
    {
        public BattleBackdropSet BattleBackdropSet;

        public SpriteRenderer Sky;
        public SpriteRenderer Background;
        public SpriteRenderer Far;
        public SpriteRenderer Mid;
        public SpriteRenderer Near;
        
        public void InitialiseBackdrop(BattleBackdropSet battleBackdropSet)
        {
            if (battleBackdropSet != null)
            {
                BattleBackdropSet = battleBackdropSet;

                setElement(Sky, battleBackdropSet.Sky);
                setElement(Background, battleBackdropSet.Background);
                setElement(Far, battleBackdropSet.Far);
                setElement(Mid, battleBackdropSet.Mid);
                setElement(Near, battleBackdropSet.Near);
            }
        }

        /// <summary>
        /// Needs a RectTransform on the renderer's object. The layer is sized to the sprite's pixel
        /// rect so it shows at native size, and its colour is reset to white to clear any tint.
        /// </summary>
        private void setElement(SpriteRenderer uiElement, Sprite sprite)
        {
            if (sprite != null)
            {
                uiElement.GetComponent<RectTransform>().sizeDelta = sprite.rect.size;
                uiElement.color = Color.white;
                uiElement.sprite = sprite;
            }
            else
            {
                // A missing sprite deactivates the renderer's parent, not the renderer itself, so
                // anything else under that parent is hidden too. Nothing in this class activates
                // it again.
                uiElement.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
