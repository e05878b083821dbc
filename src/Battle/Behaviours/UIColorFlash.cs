/*
 * Flashes an Image and/or a RawImage between a resting colour and a flash colour while damage
 * lands. Start sets both to the resting colour and subscribes to BattleDamageEvent and
 * BattleDamageEndEvent. Each damage event replaces any running flash with a new DOTween sequence
 * sized to the event's duration, and the resting colour comes back when that sequence completes.
 * Either image may be left unassigned, and the coroutines FlashGridDamage and FlashGridDamageTimed
 * toggle the same colours on a fixed 0.05 s timer through flash().
 */
using System;
using System.Collections;
using Code.Events.EventTypes.Battle;
using DG.Tweening;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Battle.Behaviours
{
    public class UIColorFlash : JMMonoBehaviour
    {
        public Image Image;
        public RawImage RawImage;
    
        public Color ImageColor;
        public Color ImageColorFlash;

        private float waitTime = .05f;
        private float time = 0f;
        
        private bool flashing = false;
        
        private IEnumerator coroutine;
        
        Sequence flashSequence;

        private void Start()
        {
            this.AddListener<BattleDamageEvent>(OnDoingDamage);
            this.AddListener<BattleDamageEndEvent>(OnEndDoingDamage);

            if (Image != null)
            {
                Image.color = ImageColor;
            }
            
            if (RawImage != null)
            {
                RawImage.color = ImageColor;
            }
            
            // Starts with an empty sequence so the first OnDoingDamage has something to Kill.
            flashSequence = DOTween.Sequence();
        }

        public void OnDoingDamage(BattleDamageEvent battleDamageEvent)
        {
            // Killing the old sequence first stops two flashes from fighting over the same colour.
            // A killed sequence does not run its OnComplete, so restoring the colour is left to
            // the new sequence.
            flashSequence.Kill();
            flashSequence = DOTween.Sequence();
            
            float duration = battleDamageEvent.Duration;
            // One flash per 0.062 s, rounded down and then up to an even count: 1.98 s gives 31,
            // which becomes 32. With an even count, Ease.Flash ends on the starting value rather
            // than the flash colour.
            int numFlashes = (int)Math.Floor(duration/.062f);
            numFlashes = numFlashes % 2 == 0 ? numFlashes : numFlashes + 1;

            if (Image != null)
            {
                // Both image tweens are inserted at time 0, so they run in parallel within the one
                // sequence.
                flashSequence.Insert(0, Image.DOBlendableColor(ImageColorFlash, duration).SetEase(Ease.Flash, numFlashes, 0f));
            }
            
            if (RawImage != null)
            {
                flashSequence.Insert(0, RawImage.DOBlendableColor(ImageColorFlash, duration).SetEase(Ease.Flash, numFlashes, 0f));
            }

            // On completion the resting colour is forced, whatever the tweens left behind.
            flashSequence.OnComplete(OnEndDoingDamage);
        }

        /// <summary>
        /// Parameterless overload used as the sequence's completion callback. It puts both images
        /// back to the resting colour.
        /// </summary>
        public void OnEndDoingDamage()
        {
            if (Image != null)
            {
                Image.color = ImageColor;
            }
            
            if (RawImage != null)
            {
                RawImage.color = ImageColor;
            }
        }

        /// <summary>
        /// The overload subscribed to BattleDamageEndEvent. Its body is empty, so an end event
        /// changes nothing, and the colour returns only when the sequence completes.
        /// </summary>
        public void OnEndDoingDamage(BattleDamageEndEvent battleDamageEvent)
        {
            
        }
        
        /// <summary>
        /// Toggles every waitTime seconds without end, so it runs until the coroutine is stopped.
        /// </summary>
        private IEnumerator FlashGridDamage()
        {
            while (true)
            {
                flash();
                yield return new WaitForSeconds(waitTime);
            }
        }

        /// <summary>
        /// Toggles while time is positive, taking off waitTime each time. A time of 0.1 gives two
        /// toggles. It then forces the resting colour and clears flashing, so it always ends on the
        /// resting colour.
        /// </summary>
        private IEnumerator FlashGridDamageTimed()
        {
            while (time > 0)
            {
                flash();
                time -= waitTime;
                yield return new WaitForSeconds(waitTime);
            }

            flashing = false;
            
            if (Image != null)
            {
                Image.color = ImageColor;
            }
            
            if (RawImage != null)
            {
                RawImage.color = ImageColor;
            }
        }
        
        /// <summary>
        /// Each call flips the colour. flashing tracks which colour is showing, with true meaning
        /// the flash colour.
        /// </summary>
        private void flash()
        {
            if (flashing)
            {
                if (Image != null)
                {
                    Image.color = ImageColor;
                }
                
                if (RawImage != null)
                {
                    RawImage.color = ImageColor;
                }

                flashing = false;
            }
            else
            {
                if (Image != null)
                {
                    Image.color = ImageColorFlash;
                }
                
                if (RawImage != null)
                {
                    RawImage.color = ImageColorFlash;
                }
                flashing = true;
            }
        }
    }
}
