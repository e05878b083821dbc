/*
 * Shows on-screen button prompts in the world for the player's current input device. Each
 * WorldInputHelperSet has an InputDeviceClass. Show asks the InputController for the current icon
 * set, shows the sets whose class matches and hides the rest, and records the device class and
 * style in use. OnUpdate compares those against the controller's last-used device and re-runs Show
 * when they differ while prompts are showing. Individual prompts are switched on the current set,
 * and a ShowDangerIconEvent listener toggles the stealth prompt.
 */
using System.Collections.Generic;
using Code.Events;
using Code.Events.EventTypes.Gui;
using Code.Game.Input;
using Code.Utils;
using InControl;
using UnityEngine;

namespace Code.Game.Gui.Widgets.World
{
    public class WorldInputHelper : JMMonoBehaviour
    {
        public InputDeviceClass CurrentInputDeviceClass = InputDeviceClass.Controller;
        public InputDeviceStyle CurrentInputDeviceStyle;
        public List<WorldInputHelperSet> WorldInputHelperSets = new List<WorldInputHelperSet>();
        public WorldInputHelperSet CurrentWorldInputHelperSet;

        /// <summary>
        /// Records whether prompts should be visible, so a device change while they are hidden does
        /// not bring them back.
        /// </summary>
        bool isShowing = false;

        void Awake()
        {
            this.AddListener<ShowDangerIconEvent>(OnShowDangerIcon);
        }

        public void OnUpdate()
        {
            // OnUpdate is not a Unity message, so it runs only when another script calls it.
            if (CurrentInputDeviceClass != SingletonMonoBehaviour<InputController>.Instance.PlayerActions.LastDeviceClass ||
            CurrentInputDeviceStyle != SingletonMonoBehaviour<InputController>.Instance.PlayerActions.LastDeviceStyle)
            {
                if (isShowing)
                {
                    Show();
                }
            }
        }

        public void Show()
        {
            isShowing = true;

            gameObject.SetActive(true);
            var inputIconSet = SingletonMonoBehaviour<InputController>.Instance.GetCurrentIconSet();

            foreach (var wihs in WorldInputHelperSets)
            {
                // Only the class is compared. If several sets share a class, each is shown and the
                // last one becomes current.
                if (wihs.InputDeviceClass == inputIconSet.InputDeviceClass)
                {
                    CurrentWorldInputHelperSet = wihs;
                    // These recorded values are what OnUpdate compares against to detect a device
                    // change.
                    CurrentInputDeviceClass = SingletonMonoBehaviour<InputController>.Instance.PlayerActions.LastDeviceClass;
                    CurrentInputDeviceStyle = SingletonMonoBehaviour<InputController>.Instance.PlayerActions.LastDeviceStyle;

                    wihs.Show();
                }
                else
                {
                    wihs.Hide();
                }
            }
        }

        /// <summary>
        /// Shows the prompts and sets each one in a single call; every prompt except action
        /// defaults to hidden.
        /// </summary>
        public void Show(bool action, bool cancel = false, bool stealth = false, bool inventory = false, bool skip = false)
        {
            isShowing = true;
            Show();
            OnShowHideActionText(action);
            if (CurrentWorldInputHelperSet != null)
            {
                // Cancel is toggled directly on the set's CancelText object, while the other
                // prompts go through set methods.
                CurrentWorldInputHelperSet.CancelText.SetActive(cancel);
            }
            OnShowHideInventoryText(inventory);
            OnShowDangerIcon(stealth);
            OnShowHideSkipText(skip);
        }

        public void Hide()
        {
            isShowing = false;

            // Only the current set is hidden when there is one; before any Show, every set is
            // hidden. The object itself stays active.
            if (CurrentWorldInputHelperSet != null)
            {
                CurrentWorldInputHelperSet.Hide();
            }
            else
            {
                WorldInputHelperSets.ForEach(wihs => wihs.Hide());
            }
        }

        public void OnShowHideActionText(bool show)
        {
            if (CurrentWorldInputHelperSet != null)
            {
                CurrentWorldInputHelperSet.ShowHideActionText(show);
            }
        }

        public void OnShowDangerIcon(ShowDangerIconEvent showDangerIconEvent)
        {
            if (CurrentWorldInputHelperSet != null)
            {
                CurrentWorldInputHelperSet.ShowHideStealthText(showDangerIconEvent.ShowDangerIcon);
            }
        }

        /// <summary>
        /// Has the same effect as the event handler, for direct callers such as the Show overload.
        /// </summary>
        public void OnShowDangerIcon(bool show)
        {
            if (CurrentWorldInputHelperSet != null)
            {
                CurrentWorldInputHelperSet.ShowHideStealthText(show);
            }
        }

        public void OnShowHideInventoryText(bool show)
        {
            if (CurrentWorldInputHelperSet != null)
            {
                CurrentWorldInputHelperSet.ShowInventoryActionText(show);
            }
        }

        public void OnShowHideSkipText(bool show)
        {
            if (CurrentWorldInputHelperSet != null)
            {
                CurrentWorldInputHelperSet.ShowHideSkipText(show);
            }
        }
    }
}
