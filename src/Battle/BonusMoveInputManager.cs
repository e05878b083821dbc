/*
 * Runs a timed button-input sequence for a piece of software and reports whether every input was
 * hit. WaitForBonusInput is a coroutine. It first clears the items and particles left from the
 * previous run, then builds one input item per entry in the software's InputKeyTypes. It waits on
 * each item in order and spawns particles over every hit. At the end it plays a success or fail
 * animation and hides the panel again. Read BonusMoveSuccess only after the coroutine finishes.
 */
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Game.Battle.Actions;
using Code.Game.Battle.BonusInput;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Entities;
using Code.Game.Input;
using Code.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Battle
{
    public class BonusMoveInputManager : MonoBehaviour
    {
        public GameObject InputButtonPrefab;
        public GameObject BonusParticleEmitterPrefab;
        public BasicActor BonusInputPanelActor;
        public RectTransform BonusInputPanel;
        public RectTransform BonusInputsContainer;
        public RectTransform BonusParticles;
        public RectTransform EffectContainer;
        public Color NormalColor = Color.green;
        public Color SuccessColor = Color.cyan;
        public Color FailColor = Color.red;
        public AudioClip PerfectAudioClip;
        private const string BONUS_INPUT_SUCCESS = "BonusInputSuccess";
        private const string BONUS_INPUT_NORMAL = "BonusInputNormal";
        private const string BONUS_INPUT_FAIL = "BonusInputFail";
        public bool BonusMoveSuccess;

        public void Awake()
        {
            // Both containers start hidden; each run opens them and closes them again at its end.
            BonusInputPanel.gameObject.SetActive(false);
            EffectContainer.gameObject.SetActive(false);
        }

        public IEnumerator WaitForBonusInput(BaseSoftware software)
        {
            // Starts true because each item's result is AND-ed into it below, so software with no
            // inputs counts as a success.
            BonusMoveSuccess = true;
            BonusInputPanel.gameObject.SetActive(true);
            BonusInputsContainer.gameObject.SetActive(true);

            // The true argument includes inactive children, so items from an earlier run are found
            // even while hidden.
            foreach (BonusInputItem bonusInputContainer in BonusInputsContainer.GetComponentsInChildren<BonusInputItem>(true))
            {
                Destroy(bonusInputContainer.gameObject);
            }

            foreach (var particle in BonusParticles.transform)
            {
                Destroy(((Transform) particle).gameObject);
            }

            var bonusInputItems = initializeInputs(software);
            foreach (var bonusInputItem in bonusInputItems)
            {
                // Items are handled strictly one after another, since this waits on each item's
                // own handling before reading its result.
                yield return bonusInputItem.HandleInput();
                if (bonusInputItem.SuccessfullyHitInput)
                {
                    var inputRect = bonusInputItem.GetComponent<RectTransform>();
                    var bonusParticles = Instantiate(BonusParticleEmitterPrefab)
                        .GetComponent<RectTransform>();
                    // Parented under the particle container and then rescaled to one, so the
                    // emitter keeps its prefab size.
                    bonusParticles.parent = BonusParticles;
                    bonusParticles.localScale = Vector3.one;
                    var v = new Vector3[4];
                    // The corners come back as bottom-left, top-left, top-right and bottom-right.
                    // For example, a rect spanning x 100 to 300 and y 50 to 150 gives a center of
                    // (200, 100).
                    inputRect.GetWorldCorners(v);
                    var worldCenter = new Vector2(v[0].x+(v[2].x-v[0].x)/2, v[0].y+(v[1].y-v[0].y)/2);
                    // The center is converted to a screen point through the main camera and used
                    // as the emitter's anchored position.
                    bonusParticles.anchoredPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, worldCenter);
                }
                // A quarter-second gap follows every input, hit or missed.
                yield return new WaitForSeconds(0.25f);
            }
            foreach (var item in bonusInputItems)
            {
                BonusMoveSuccess &= item.SuccessfullyHitInput;
            }
            // A short 0.0625-second pause before the input row is swapped for the result effect.
            yield return new WaitForSeconds(0.25f / 4);
            BonusInputsContainer.gameObject.SetActive(false);
            EffectContainer.gameObject.SetActive(true);
            if (BonusMoveSuccess == true)
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlaySfx(PerfectAudioClip);
                BonusInputPanelActor.SetAnimation(BONUS_INPUT_SUCCESS);
                yield return null;
                yield return BonusInputPanelActor.WaitForAnimation(BONUS_INPUT_SUCCESS);
            }
            else
            {
                BonusInputPanelActor.SetAnimation(BONUS_INPUT_FAIL);
                yield return null;
                yield return BonusInputPanelActor.WaitForAnimation(BONUS_INPUT_FAIL);
            }
            
            // Resets the panel animation and hides the effect and panel, leaving the manager in
            // the same state as after Awake.
            BonusInputPanelActor.SetAnimation(BONUS_INPUT_NORMAL);
            EffectContainer.gameObject.SetActive(false);
            
            BonusInputPanel.gameObject.SetActive(false);
        }


        private List<BonusInputItem> initializeInputs(BaseSoftware software)
        {
            // One item per input key type, in the order the software lists them; each is parented
            // under BonusInputsContainer.
            var bonusInputItems = new List<BonusInputItem>();
            foreach (var inputType in software.InputKeyTypes)
            {
                var input = Instantiate(InputButtonPrefab);
				var rectTransform = input.GetComponent<RectTransform>();
				rectTransform.localScale = Vector3.one;
				rectTransform.SetParent(BonusInputsContainer);
				var script = input.GetComponent<BonusInputItem>();
                script.Initialize(inputType, NormalColor, SuccessColor, FailColor);
                bonusInputItems.Add(script);
            }

            return bonusInputItems;
        }
    }
}
