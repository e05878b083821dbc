/*
 * Controls the player in the world: MovePlayer turns move input into CharacterController motion,
 * snaps the position to whole units and picks walk, run or idle animations, while trigger
 * callbacks track the nearby interactable and whether stealth is on inside an encounter area.
 * Speed is chosen at the end of each MovePlayer call, so a change applies on the next move. Signs
 * and icons go through WorldGuiManager.Instance.
 */
using System;
using Code.Game.Battle;
using Code.Game.Behaviours;
using Code.Game.Character.Items;
using Code.Game.Gui;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Entities
{
    public class PlayerEntity : BasicActor
    {
        /// <summary>
        /// Indexed by (int)facing, so the order, up and then clockwise through the eight
        /// directions, must match the facing values.
        /// </summary>
        public static readonly string[] WalkTriggerStrings = new string[] {
            "WalkUp",
            "WalkUpRight",
            "WalkRight",
            "WalkDownRight",
            "WalkDown",
            "WalkDownLeft",
            "WalkLeft",
            "WalkUpLeft"
        };

        /// <summary>
        /// Run counterparts, indexed the same way; both arrays must keep the same order.
        /// </summary>
        public static readonly string[] RunTriggerStrings = new string[] {
            "RunUp",
            "RunUpRight",
            "RunRight",
            "RunDownRight",
            "RunDown",
            "RunDownLeft",
            "RunLeft",
            "RunUpLeft"
        };


        public CharacterController CharacterController;
        public GameObject Exclamation;
        public GameObject ExitSign;
        public GameObject StealthSign;
        public SpriteRenderer SpriteRenderer;

        /// <summary>
        /// Current speed, replaced by MaxSpeed in Start and reselected on every MovePlayer call.
        /// </summary>
        public float Speed = 95f;

        public float MaxSpeed = 95.0f;
        public float SlowSpeed = 50f;
        public float StealthSpeed = 45f;
        /// <summary>
        /// Used as the y component of the move vector before scaling, so its vertical effect grows
        /// with Speed.
        /// </summary>
        public float Gravity;
        public bool IsStealthEnabled;
        public bool IsInEncounterArea;
        public bool IsInSlowArea;
        public bool IsInCutscene;
        public bool SnapPositionWhenIdle = true;

        private Transform cachedTransform;

        /// <summary>
        /// The interactable that Interact acts on; set in OnTriggerStay and cleared on trigger exit
        /// or by ResetInteractableBehaviour.
        /// </summary>
        private InteractableBehaviour interactableBehaviour;
        /// <summary>
        /// Scratch field, refilled and cleared within each OnTriggerStay call.
        /// </summary>
        private InteractableBehaviour collidingInteractableBehaviour;
        private RandomBattleBehaviour randomBattleBehaviour;
        private PortalBehaviour collidingPortalBehaviour;

        //****************** Experimental 45 degrees controls ***********************
        private float radians;
        private float scaleZ;

        //****************** Experimental 45 degrees controls ***********************

        void Awake()
        {
            cachedTransform = transform;
            base.Awake();
        }

        // Use this for initialization
        private void Start()
        {
            //****************** Experimental 45 degrees controls ***********************

            radians = Mathf.PI / 6f;
            // 1 / sin(π/6) = 1 / 0.5 = 2, so vertical input moves twice as far as the same
            // horizontal input.
            scaleZ = (float)(1.0 / Math.Sin(radians));
            //****************** Experimental 45 degrees controls ***********************

            setAnimation("IdleDownLeft", 0f);

            // Every Hide call below dereferences WorldGuiManager.Instance, so they are skipped
            // when it is absent.
            if (WorldGuiManager.Instance != null)
            {
                HideExclamation();
                HideExitSign();
                HideStealthSign();
                HideShopSign();
                HideThinkIcon();
            }

            // Overrides any Speed set in the Inspector.
            Speed = MaxSpeed;
        }

        public void MovePlayer()
        {
            bool hasMoved = InputController.Instance.PlayerActions.Move.IsPressed;

            // set default horizontal and vertical to 0
            float horizontal = 0;
            float vertical = 0;

            if (hasMoved)
            {
                IsMoving = true;
                // Normalised, so the move speed does not depend on how far the stick is pushed.
                MovementDirection = InputController.Instance.PlayerActions.Move.Vector.normalized;
                float magnitude = InputController.Instance.PlayerActions.Move.Vector.magnitude;
                UpdateFacingDirection();

                //****************** Experimental 45 degrees controls ***********************

                Vector2 dir = MovementDirection;

                horizontal = magnitude > Deadzone ? dir.x : 0;
                vertical = magnitude > Deadzone ? dir.y * scaleZ : 0;

                horizontal = dir.x;
                vertical = dir.y * scaleZ;

                //****************** Experimental 45 degrees controls ***********************

                var movementDirection = new Vector3(horizontal, Gravity, vertical);
                // Converts the local vector to world space using the player's rotation.
                movementDirection = cachedTransform.TransformDirection(movementDirection);
                movementDirection *= Speed;

                // Example: input straight up with Speed 95 gives (0, Gravity, 2) × 95, so 190
                // units per second along local z, times the frame's smoothed delta.
                CharacterController.Move(movementDirection * Time.smoothDeltaTime);

                // Rounds x and z to whole units after each move, keeping y; Math.Round rounds
                // halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
                cachedTransform.localPosition = new Vector3((float)Math.Round(transform.localPosition.x), cachedTransform.localPosition.y, (float)Math.Round(transform.localPosition.z));

                SetMoveAnimation();

                // Pushes the directly set position into the physics scene so later physics queries
                // see the rounded position.
                Physics.SyncTransforms();
            }
            else
            {
                // During a cutscene, no input leaves the animation as it is instead of forcing
                // idle.
                if (!IsInCutscene)
                {
                    SetIdle();
                }
            }

            // Priority: StealthSpeed while stealth is on, else SlowSpeed in a slow area, else
            // MaxSpeed.
            if (IsStealthEnabled)
            {
                Speed = StealthSpeed;
                IsStealthEnabled = true;

            }
            else
            {
                if (IsInSlowArea)
                {
                    Speed = SlowSpeed;
                }
                else
                {
                    Speed = MaxSpeed;
                    IsStealthEnabled = false;
                }
            }
        }

        public void SetIdle()
        {
            IsMoving = false;
            if (SnapPositionWhenIdle)
            {
                cachedTransform.localPosition = BasicActor.RoundPosition(cachedTransform.localPosition);
            }
            SetMoveAnimation();
        }

        public void SetInitiateBattle()
        {
            IsMoving = false;

            setAnimation("InitiateBattle", 0f);
        }

        public void Interact()
        {
            // Passed through even when false, so the behaviour is told on every call whether the
            // button went down this frame.
            bool actionPressed = InputController.Instance.PlayerActions.Action.WasPressed;

            if (interactableBehaviour != null)
            {
                interactableBehaviour.Interact(this, actionPressed);
            }
        }

        public void ResetInteractableBehaviour()
        {
            interactableBehaviour = null;
        }

        /// <summary>
        /// Runs for each overlapping trigger collider; an interactable that accepts the player
        /// takes precedence over an encounter area on the same collider.
        /// </summary>
        public void OnTriggerStay(Collider other)
        {
            // don't do anything if world controlles doesn't exist i.e. you're in a battle
            if (WorldController.Instance == null) return;

            collidingInteractableBehaviour = other.GetComponent<InteractableBehaviour>();

            randomBattleBehaviour = other.GetComponent<RandomBattleBehaviour>();

            bool sceneIsPlaying = WorldController.Instance.WorldState != WorldState.Gameplay;

            if (collidingInteractableBehaviour != null && collidingInteractableBehaviour.IsInteractable(this))
            {
                interactableBehaviour = collidingInteractableBehaviour;
                interactableBehaviour.TriggerStay(this, sceneIsPlaying);
            }
            else if (randomBattleBehaviour != null)
            {
                IsInEncounterArea = true;
                // Stealth is only switched on while the stealth button is held inside an encounter
                // area during Gameplay; otherwise it is switched off and the sign hidden.
                if (InputController.Instance.PlayerActions.Stealth.IsPressed && WorldController.Instance.WorldState == WorldState.Gameplay)
                {
                    IsStealthEnabled = true;
                    ShowStealthSign();
                }
                else
                {
                    IsStealthEnabled = false;
                    HideStealthSign();
                }
            }

            collidingInteractableBehaviour = null;
            randomBattleBehaviour = null;
        }

        public void OnTriggerExit(Collider other)
        {
            // Leaving any trigger clears the interactable and stealth, even while another trigger
            // still overlaps; the next OnTriggerStay sets them again.
            collidingInteractableBehaviour = null;
            randomBattleBehaviour = null;
            interactableBehaviour = null;

            // if you leave the area render the players stealth as disabled.
            IsStealthEnabled = false;

            HideExclamation();
            HideExitSign();
            HideStealthSign();
            HideShopSign();
        }

        /// <summary>
        /// These sign and icon helpers forward to WorldGuiManager.Instance and require it to exist.
        /// </summary>
        public void ShowExclamation()
        {
            WorldGuiManager.Instance.ShowExclamation();
        }

        public void HideExclamation()
        {
            WorldGuiManager.Instance.HideExclamation();
        }

        public void ShowExitSign()
        {
            WorldGuiManager.Instance.ShowExitSign();
        }

        public void HideExitSign()
        {
            WorldGuiManager.Instance.HideExitSign();
        }

        public void ShowStealthSign()
        {
            WorldGuiManager.Instance.ShowStealthSign();
        }

        public void HideStealthSign()
        {
            WorldGuiManager.Instance.HideStealthSign();
        }

        public void ShowShopSign()
        {
            WorldGuiManager.Instance.ShowShopSign();
        }

        public void HideShopSign()
        {
            WorldGuiManager.Instance.HideShopSign();
        }

        public void ShowThinkIcon()
        {
            WorldGuiManager.Instance.ShowThinkIcon();
        }

        public void HideThinkIcon()
        {
            WorldGuiManager.Instance.HideThinkIcon();
        }

        public bool HasDoorKey(DoorKeyItem doorKeyItem)
        {
            // True only if the session's quest item list contains this item.
            return SessionManager.Instance.SessionData.PlayerCharacterSheet.QuestItems.Contains(doorKeyItem);
        }

        #region Animation Things

        public override void SetMoveAnimation()
        {
            // being anal about animations here
            string animToPlay = string.Empty;
            float normTime = 0f;

            // Moving with stealth plays the walk clip, moving without it the run clip, and
            // standing still the idle clip for idleFacing.
            if (IsMoving && IsStealthEnabled)
            {
                animToPlay = WalkTriggerStrings[(int)facing];
                normTime = Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            }
            else if (IsMoving && !IsStealthEnabled)
            {
                animToPlay = RunTriggerStrings[(int)facing];
                normTime = Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            }
            else
            {
                animToPlay = IdleTriggerStrings[(int)idleFacing];
            }

            float newTime = 0f;
            if (animToPlay != currentAnim)
            {
                // On a change of clip the new one starts at the old clip's fractional progress,
                // e.g. normTime 3.4 gives 0.4; idle starts from 0 because normTime stays 0.
                newTime = normTime - (float)Math.Floor(normTime);
            }

            setAnimation(animToPlay, newTime);
        }
        #endregion

    }
}
