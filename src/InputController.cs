/*
 * Holds the player's action bindings and picks the button-icon set for the device last used.
 * OnAwake creates PlayerActions before any Start runs. Update keeps the stick dead zone applied
 * and logs when the active device's class or style differs from the cached pair. The icon lookup
 * reads the device from PlayerActions, not from those cached fields.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Game.Input;
using Code.Utils;
using InControl;
using UnityEngine;

namespace Code.Game
{
    public class InputController : SingletonMonoBehaviour<InputController>
    {
        public List<InputIconSet> InputIconSets = new List<InputIconSet>();

        public PlayerActions PlayerActions;

        public InputDeviceClass InputDeviceClass;
        public InputDeviceStyle InputDeviceStyle;

        // Made on waking, so that the icons that wake in the same scene find them
        protected override void OnAwake()
        {
            PlayerActions = new PlayerActions();
        }

        // Don't instanciate
        void Start()
        {
            DontDestroyOnLoad(this);


            InputManager.ActiveDevice.LeftStick.LowerDeadZone = 0.35f;

            InputDeviceClass = InputManager.ActiveDevice.DeviceClass;
            InputDeviceStyle = InputManager.ActiveDevice.DeviceStyle;
        }

        public void Update()
        {
            // This is reapplied every frame, so whichever device becomes active also gets the 0.35
            // lower dead zone.
            InputManager.ActiveDevice.LeftStick.LowerDeadZone = 0.35f;

            if (InputManager.ActiveDevice.DeviceClass != InputDeviceClass || InputManager.ActiveDevice.DeviceStyle != InputDeviceStyle)
            {
                deviceChanged();
            }
        }

        public InputIconSet GetCurrentIconSet()
        {
            InputDeviceClass deviceClass = PlayerActions.LastDeviceClass;
            InputDeviceStyle deviceStyle = PlayerActions.LastDeviceStyle;

            InputIconSet returnIconSet = null;

            // A keyboard matches on class alone, and a controller on class and style together. Any
            // other class matches nothing here and falls through to the keyboard default.
            if (deviceClass == InputDeviceClass.Keyboard)
            {
                returnIconSet = InputIconSets.FirstOrDefault(iconSet => iconSet.InputDeviceClass == deviceClass);
            }
            else if (deviceClass == InputDeviceClass.Controller)
            {
                returnIconSet = InputIconSets.FirstOrDefault(iconSet => iconSet.InputDeviceClass == deviceClass && iconSet.InputDeviceStyle == deviceStyle);
            }

            // If it still hasn't found one, then find the first Keyboard one in the list
            if (returnIconSet == null)
            {
                // First throws when no keyboard set exists, so InputIconSets must always contain
                // one.
                returnIconSet = InputIconSets.First(iconSet => iconSet.InputDeviceClass == InputDeviceClass.Keyboard);
            }


            return returnIconSet;
        }

        void deviceChanged()
        {
            // The cached pair is updated first, so the logs fire once per change rather than every
            // frame.
            InputDeviceClass = InputManager.ActiveDevice.DeviceClass;
            InputDeviceStyle = InputManager.ActiveDevice.DeviceStyle;

            Debug.Log("Device class changed: " + InputDeviceClass);
            Debug.Log("Device style changed: " + InputDeviceStyle);
            Debug.Log("Device: " + InputManager.ActiveDevice.Name);
            Debug.Log("Meta: " + InputManager.ActiveDevice.Meta);
        }
    }
}
