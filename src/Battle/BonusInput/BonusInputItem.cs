/*
 * Runs one timed button prompt during a battle. Initialize hides the prompt, sets the key and
 * colours it shows, and fills the list of keys that count as wrong presses. HandleInput then shows
 * the prompt, plays its animation and polls input every frame until the animation ends. The
 * correct key succeeds only while EnableInput has opened the window; a wrong key, a correct key
 * outside the window, or no press before the animation ends fails. Each outcome sets the colour,
 * plays a sound and raises a camera shake, and SuccessfullyHitInput is set true only on a correct
 * press inside the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes;
using Code.Game.CameraUtils;
using Code.Game.Input;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Battle.BonusInput
{
    public class BonusInputItem : JMMonoBehaviour
    {
        public InputKeyType InputKeyType;
        public ReplaceInputSprite ReplaceInputSprite;

        public GameObject ImagesContainer;
        public Image BorderImage;

        public ParticleSystem ParticleSystem;
        
        public AudioClip TimerNormalClip;
        public AudioClip TimerHighClip;
        public AudioClip SuccessClip;
        public AudioClip FailClip;

        public CameraShakeParameters CameraShakeSuccess;
        public CameraShakeParameters CameraShakeFail;

        public bool SuccessfullyHitInput;

        /// <summary>
        /// Defaults that Initialize replaces.
        /// </summary>
        private Color normalColor = UnityEngine.Color.green;
        private Color successColor = UnityEngine.Color.cyan;
        private Color failColor = UnityEngine.Color.red;

        /// <summary>
        /// inputIsAllowed is toggled by EnableInput and DisableInput. actionWasTaken records that
        /// some press ended the prompt, so the timeout branch does not fail it a second time.
        /// </summary>
        private bool inputIsAllowed;
        private bool actionWasTaken;

        /// <summary>
        /// Must run before HandleInput. Every call appends all eight keys again, the item's own key
        /// among them, and HandleInput filters that one out when looking for wrong presses.
        /// </summary>
        public void Initialize(InputKeyType inputKeyType, Color normalColor, Color successColor, Color failColor)
        {
            ImagesContainer.SetActive(false);
            
            InputKeyType = inputKeyType;
            ReplaceInputSprite.InputKeyType = inputKeyType;
            ReplaceInputSprite.UpdateImage();

            ParticleSystem.Stop();

            // The animator stays off so the prompt does not animate before HandleInput starts it.
            Animator.enabled = false;

            this.normalColor = normalColor;
            this.successColor = successColor;
            this.failColor = failColor;
            
            ReplaceInputSprite.Image.color = this.normalColor;

            inputKeyTypes.Add(InputKeyType.Action);
            inputKeyTypes.Add(InputKeyType.Cancel);
            inputKeyTypes.Add(InputKeyType.Inventory);
            inputKeyTypes.Add(InputKeyType.Stealth);
            inputKeyTypes.Add(InputKeyType.Left);
            inputKeyTypes.Add(InputKeyType.Right);
            inputKeyTypes.Add(InputKeyType.Up);
            inputKeyTypes.Add(InputKeyType.Down);
        }

        public void PlayClip(int clipNumber)
        {
            // Clip 0 plays the normal timer sound and 1 plays the high one. Any other number does
            // nothing.
            switch (clipNumber)
            {
                case 0:
                    AudioController.Instance.PlaySfx(TimerNormalClip, null, -1);
                    break;

                case 1:
                    AudioController.Instance.PlaySfx(TimerHighClip, null, -1);
                    break;
            }
        }

        public void EnableInput()
        {
            inputIsAllowed = true;
        }
    
        public void DisableInput()
        {
            inputIsAllowed = false;
        }

        /// <summary>
        /// Keys checked during a prompt. Initialize fills the list.
        /// </summary>
        private List<InputKeyType> inputKeyTypes = new List<InputKeyType>();
        
        public IEnumerator HandleInput()
        {
            ImagesContainer.SetActive(true);
            // Waits one frame after showing the images before turning the animator on.
            yield return null;
            
            Animator.enabled = true;
            
            //Going again because self replacing box does not replay so clean:)
            Animator.ResetTrigger(0);
            Animator.SetTrigger(0);
            // Waits a frame so the animator's state reflects the trigger before normalizedTime is
            // read.
            yield return null;

            // Runs until the current state on layer 0 has nearly finished one play-through, since
            // normalizedTime 1 is one full play.
            while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < .99999f)
            {                
                var playerActionOfType = InputController.Instance.PlayerActions.GetPlayerActionByName(InputKeyType.ToString());

                var otherInputPressed = false;
                // Other keys are checked before the correct one, so pressing both in the same
                // frame counts as a failure.
                foreach (var inputKeyType in inputKeyTypes.Where(i => i != InputKeyType))
                {
                    var playerAction = InputController.Instance.PlayerActions.GetPlayerActionByName(inputKeyType.ToString());
                    if (playerAction != null && playerAction.WasPressed)
                    {
                        otherInputPressed = true;
                        break;
                    }
                }
                
                if (otherInputPressed)
                {
                    SuccessfullyHitInput = false;
                    actionWasTaken = true;
                    ReplaceInputSprite.Image.color = failColor;
                    AudioController.Instance.PlaySfx(FailClip, null, -1);
                    Animator.enabled = false;
                    // A short pause lets the fail colour show before the prompt hides. On this
                    // path the shake comes after hiding, unlike a correct key pressed outside the
                    // window, which shakes at once.
                    yield return new WaitForSeconds(.125f);
                    ImagesContainer.SetActive(false);
                    DoShake(CameraShakeFail);
                    yield break;
                }

                if (playerActionOfType != null && playerActionOfType.WasPressed)
                {
                    actionWasTaken = true;
                    // The correct key before EnableInput or after DisableInput fails just like a
                    // wrong key.
                    if (inputIsAllowed)
                    {
                        SuccessfullyHitInput = true;
                        ReplaceInputSprite.Image.color = successColor;
                        AudioController.Instance.PlaySfx(SuccessClip, null, -1);
                        ParticleSystem.Play();
                        DoShake(CameraShakeSuccess);
                    }
                    else
                    {
                        SuccessfullyHitInput = false;
                        ReplaceInputSprite.Image.color = failColor;
                        AudioController.Instance.PlaySfx(FailClip, null, -1);
                        DoShake(CameraShakeFail);
                    }
                    
                    Animator.enabled = false;
                    yield return new WaitForSeconds(.125f);
                    ImagesContainer.SetActive(false);
                    yield break;
                }
                
                yield return null;
            }
            
            // Reached when the animation finishes without a press ending the loop. The prompt
            // stays visible, and SuccessfullyHitInput is not changed here.
            if (!actionWasTaken)
            {
                ReplaceInputSprite.Image.color = failColor;
                AudioController.Instance.PlaySfx(FailClip, null, -1);
                DoShake(CameraShakeFail);
            }
        }

        /// <summary>
        /// A null asset skips the shake. Randomness is fixed at 0 and fade is off, unlike
        /// BattleDamage.DoShake.
        /// </summary>
        private void DoShake(CameraShakeParameters cameraShakeParameters)
        {
            if (cameraShakeParameters != null)
            {
                Raise(new CameraShakeEvent(cameraShakeParameters.Amount, cameraShakeParameters.Duration, cameraShakeParameters.Vibration, 0f, false));
            }
        }
    }
}
