/*
 * Holds up to ten HelpText references, one per controller prompt (confirm, cancel, stealth,
 * inventory, four directions and two shoulder buttons), and pushes strings into them. Every method
 * checks each reference for null before use, so a screen can wire up only the prompts it shows.
 * SetText writes all ten lines at once, SetAllBlank clears them all, and each single setter
 * changes one line and leaves the rest alone. The menu tabs in this document call SetAllBlank when
 * they open and then set individual lines, for example the inventory line on the items tab and the
 * confirm and cancel lines when a row is selected.
 */
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class HelpTextContainer : MonoBehaviour
    {
        /// <summary>
        /// Any of these fields may be left unassigned; a null field is skipped by every method
        /// below rather than raising an error.
        /// </summary>
        public HelpText ConfirmHelpText;
        public HelpText CancelHelpText;
        public HelpText StealthHelpText;
        public HelpText InventoryHelpText;

        public HelpText UpHelpText;
        public HelpText DownHelpText;
        public HelpText LeftHelpText;
        public HelpText RightHelpText;

        public HelpText LeftShoulderHelpText;
        public HelpText RightShoulderHelpText;

        /// <summary>
        /// Every parameter defaults to an empty string, so a call with named arguments such as
        /// SetText(confirmText: "Use") sets the confirm line and also blanks the other nine. Use
        /// the single setters further down to change one line without touching the others.
        /// </summary>
        public void SetText( 
            string confirmText = "",
            string cancelText = "",
            string stealthText = "",
            string inventoryText = "",
            string upText = "",
            string downText = "",
            string leftText = "",
            string rightText = "",
            string leftShoulderText = "",
            string rightShoulderText = ""     
            )
        {
            if (ConfirmHelpText != null)
            {
                ConfirmHelpText.SetText(confirmText);
            }

            if (CancelHelpText != null)
            {
                CancelHelpText.SetText(cancelText);
            }
            
            if (StealthHelpText != null)
            {
                StealthHelpText.SetText(stealthText);
            }
            
            if (InventoryHelpText != null)
            {
                InventoryHelpText.SetText(inventoryText);
            }
            
            if (UpHelpText != null)
            {
                UpHelpText.SetText(upText);
            }

            if (DownHelpText != null)
            {
                DownHelpText.SetText(downText);
            }

            if (LeftHelpText != null)
            {
                LeftHelpText.SetText(leftText);
            }
            
            if (RightHelpText != null)
            {
                RightHelpText.SetText(rightText);
            }
            
            if (LeftShoulderHelpText != null)
            {
                LeftShoulderHelpText.SetText(leftShoulderText);
            }
            
            if (RightShoulderHelpText != null)
            {
                RightShoulderHelpText.SetText(rightShoulderText);
            }
        }

        /// <summary>
        /// Gives the same result as calling SetText with no arguments. The tabs call it on opening
        /// so that no prompt left over from a previous screen stays visible.
        /// </summary>
        public void SetAllBlank()
        {
            if (ConfirmHelpText != null)
            {
                ConfirmHelpText.SetText(string.Empty);
            }

            if (CancelHelpText != null)
            {
                CancelHelpText.SetText(string.Empty);
            }
            
            if (StealthHelpText != null)
            {
                StealthHelpText.SetText(string.Empty);
            }
            
            if (InventoryHelpText != null)
            {
                InventoryHelpText.SetText(string.Empty);
            }
            
            if (UpHelpText != null)
            {
                UpHelpText.SetText(string.Empty);
            }

            if (DownHelpText != null)
            {
                DownHelpText.SetText(string.Empty);
            }

            if (LeftHelpText != null)
            {
                LeftHelpText.SetText(string.Empty);
            }
            
            if (RightHelpText != null)
            {
                RightHelpText.SetText(string.Empty);
            }
            
            if (LeftShoulderHelpText != null)
            {
                LeftShoulderHelpText.SetText(string.Empty);
            }
            
            if (RightShoulderHelpText != null)
            {
                RightShoulderHelpText.SetText(string.Empty);
            }
        }

        /// <summary>
        /// Each single setter changes only its own line and does nothing if that HelpText is
        /// unassigned. The text is passed to HelpText.SetText as given, so an empty string clears
        /// that one prompt.
        /// </summary>
        public void SetConfirmText( string text)
        {
            if (ConfirmHelpText != null)
            {
                ConfirmHelpText.SetText(text);
            }
        }
        
        public void SetCancelText( string text)
        {
            if (CancelHelpText != null)
            {
                CancelHelpText.SetText(text);
            }
        }
        
        public void SetStealthText( string text)
        {
            if (StealthHelpText != null)
            {
                StealthHelpText.SetText(text);
            }
        }
        
        public void SetInventoryText( string text)
        {
            if (InventoryHelpText != null)
            {
                InventoryHelpText.SetText(text);
            }
        }
        
        public void SetUpText( string text)
        {
            if (UpHelpText != null)
            {
                UpHelpText.SetText(text);
            }
        }
        
        public void SetDownText( string text)
        {
            if (DownHelpText != null)
            {
                DownHelpText.SetText(text);
            }
        }
        
        public void SetLeftText( string text)
        {
            if (LeftHelpText != null)
            {
                LeftHelpText.SetText(text);
            }
        }
        
        public void SetRightText( string text)
        {
            if (RightHelpText != null)
            {
                RightHelpText.SetText(text);
            }
        }
        public void SetLeftShoulderText( string text)
        {
            if (LeftShoulderHelpText != null)
            {
                LeftShoulderHelpText.SetText(text);
            }
        }
        
        public void SetRightShoulderText( string text)
        {
            if (RightShoulderHelpText != null)
            {
                RightShoulderHelpText.SetText(text);
            }
        }
    }
}
