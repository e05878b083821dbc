/*
 * Keeps a UI Image showing the icon for one key type from whichever icon set InputController
 * currently reports. The image is refreshed on Awake and OnEnable. Update compares the last device
 * class and style seen by the player actions with the values stored here and refreshes only when
 * either one changes.
 */
using Code.Game.SaveSystem;
using Code.Utils;
using InControl;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Input
{
    public class ReplaceInputSprite : MonoBehaviour
    {
        public Image Image;
        public InputKeyType InputKeyType;

        [HideInInspector]
        public InputIconSet InputIconSet;
        
        /// <summary>
        /// Seeded with FlightStick, so the first Update usually sees a change and refreshes the
        /// image.
        /// </summary>
        private InputDeviceClass inputDeviceClass = InputDeviceClass.FlightStick;
        private InputDeviceStyle inputDeviceStyle;

        public void Awake()
        {
            if (Image == null)
            {
                Image = GetComponent<Image>();
            }

            UpdateImage();
        }
        
        private void OnEnable()
        {
            UpdateImage();
        }

        private void Update()
        {
            if (InputController.Instance != null)
            {
                // The stored pair records what the image was last built for, so repeated frames on
                // the same device cost only a comparison.
                if (inputDeviceClass != InputController.Instance.PlayerActions.LastDeviceClass ||
                    inputDeviceStyle != InputController.Instance.PlayerActions.LastDeviceStyle)
                {
                    inputDeviceClass = InputController.Instance.PlayerActions.LastDeviceClass;
                    inputDeviceStyle = InputController.Instance.PlayerActions.LastDeviceStyle;
                    
                    UpdateImage();
                }
            }
            
        }

        public void UpdateImage()
        {
            if (InputController.Instance == null)
            {
                return;
            }
            
            // The set is fetched on every call rather than kept, so after a device change the
            // lookup can come from a different set.
            InputIconSet = InputController.Instance.GetCurrentIconSet();

            if (InputIconSet)
            {
                Sprite newSprite = InputIconSet.GetSpriteForInputKey(InputKeyType);
                
                Image.sprite = newSprite;
                
                // Resizes the image's rect to the sprite's pixel size; for example, a 24×16 sprite
                // gives a 24×16 rect.
                Image.GetComponent<RectTransform>().sizeDelta = new Vector2(newSprite.rect.width, newSprite.rect.height);
            }
        }
    }
}
