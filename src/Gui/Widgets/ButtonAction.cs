/*
 * A battle menu button that, when clicked, stores its BaseAction on the BattleController as the
 * selected action. When UI navigation focuses it, it sends a TextTickerChangeEvent with the
 * software's localised description, or with the text of an InfoText on the same object if no
 * software is set. It also swaps its icon to the selected sprite, and deselecting swaps it back.
 */
using Code.Events.EventTypes.Gui;
using Code.Utils;
using Code.Game.Battle.Actions;
using Code.Game.Character.Equipment.Software;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Code.Game.Gui.Widgets
{
    public class ButtonAction : JMMonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public Text   NameText;
        public Text   ManaText;
        public Image  SoftwareIcon;
        public Sprite SoftwareIconSprite;
        public Sprite SoftwareIconSpriteSelected;

        /// <summary>
        /// Hidden from the Inspector, so it is assigned from code; when it is null, OnSelect uses
        /// the InfoText fallback.
        /// </summary>
        [HideInInspector] public BaseSoftware Software;
        public                   BaseAction   Action;

        public bool TargetSelf;
        public int  Index;

        public void Awake()
        {
            // An icon with no sprite is hidden at startup so an empty Image does not show; an icon
            // that already has a sprite stays visible.
            if( SoftwareIcon != null && SoftwareIcon.sprite == null )
            {
                SoftwareIcon.gameObject.SetActive( false );
            }
        }
        
        /// <summary>
        /// Called by the button to trigger the action.
        /// </summary>
        public void SelectAction()
        {
            SingletonMonoBehaviour<BattleController>.Instance.SelectedAction = Action;
        }

        public void OnSelect( BaseEventData eventData )
        {
            if( Software != null )
            {
                Raise( new TextTickerChangeEvent( Software.GetLocalisedDescription() ) );
            }
            else
            {
                // This fallback only sends text when an InfoText component exists on this object;
                // otherwise the ticker is left unchanged.
                var t = GetComponent<InfoText>();
                if( t != null )
                {
                    Raise( new TextTickerChangeEvent( t.Text ) );
                }
            }
            // The swap needs both sprites set, so a button without a selected variant keeps
            // whatever sprite it has.
            if (SoftwareIcon != null && SoftwareIconSprite != null && SoftwareIconSpriteSelected != null)
            {
                SoftwareIcon.sprite = SoftwareIconSpriteSelected;
            }
        }
        
        public void OnDeselect( BaseEventData eventData )
        {
            // This uses the same three-way check as OnSelect, so a button that never swapped its
            // sprite also never swaps it back.
            if( SoftwareIcon != null && SoftwareIconSprite != null && SoftwareIconSpriteSelected != null )
            {
                SoftwareIcon.sprite = SoftwareIconSprite;
            }
        }
    }
}
