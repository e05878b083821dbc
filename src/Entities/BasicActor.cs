/*
 * Base of everything that walks about the world with an Animator: the player and the NPCs moved by
 * a Pather. It turns MovementDirection into one of eight facings and remembers the diagonal idle
 * facing that the actor keeps when it stops. setAnimation plays an animator state once (a repeated
 * request is ignored, so a walk cycle is not restarted every frame), and SetMoveAnimation picks the
 * walk or idle state for the current facing; the player overrides it with its own run/walk choice.
 */
using System;
using System.Linq;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Entities
{
    public class BasicActor : JMMonoBehaviour
    {
        public static readonly string[] IdleTriggerStrings = Enum.GetNames(typeof(IdleFacing)).Select(name => "Idle" + name).ToArray();
        public static readonly string[] WalkTriggerStrings = Enum.GetNames(typeof(Facing)).Select(name => "Walk" + name).ToArray();

        private static readonly Facing[] clockwiseFacings =
        {
            Facing.Up, Facing.UpRight, Facing.Right, Facing.DownRight, Facing.Down, Facing.DownLeft, Facing.Left, Facing.UpLeft
        };

        public bool IsMoving;
        public Vector2 MovementDirection = Vector2.zero;
        public float Deadzone = 0.2f;

        protected Facing facing = Facing.DownLeft;
        protected IdleFacing idleFacing = IdleFacing.DownLeft;
        protected string currentAnim;

        /// <summary>
        /// An actor whose Animator sits on a child (its sprite) uses that one.
        /// </summary>
        protected void Awake()
        {
            if (Animator == null)
            {
                Animator = GetComponentInChildren<Animator>();
            }
        }

        /// <summary>
        /// Plays the animator state from the given normalized time, unless it is already the
        /// current one.
        /// </summary>
        protected void setAnimation(string animation, float normalizedTime)
        {
            if (animation == currentAnim)
            {
                return;
            }

            currentAnim = animation;
            Animator.Play(animation, 0, normalizedTime);
        }

        /// <summary>
        /// Sets an animator trigger (as cutscenes and dialogs do) and records it, so the next
        /// movement or idle animation is played again afterwards.
        /// </summary>
        public new void SetAnimation(string trigger)
        {
            currentAnim = trigger;
            base.SetAnimation(trigger);
        }

        public virtual void SetMoveAnimation()
        {
            setAnimation(IsMoving ? WalkTriggerStrings[(int)facing] : IdleTriggerStrings[(int)idleFacing], 0f);
        }

        /// <summary>
        /// Takes the facing from MovementDirection: eight 45 degree sectors clockwise from up. The
        /// idle facing follows the up/down and left/right parts of the unit direction; a part
        /// inside the dead zone keeps its old value. A direction shorter than the dead zone
        /// changes nothing.
        /// </summary>
        public void UpdateFacingDirection()
        {
            if (MovementDirection.magnitude <= Deadzone)
            {
                return;
            }

            var direction = MovementDirection.normalized;
            var angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
            var sector = Mathf.RoundToInt(angle / 45f);
            facing = clockwiseFacings[(sector + 8) % 8];

            var idleName = idleFacing.ToString();
            var vertical = idleName.StartsWith("Up") ? "Up" : "Down";
            var horizontal = idleName.EndsWith("Left") ? "Left" : "Right";

            if (Mathf.Abs(direction.y) > Deadzone)
            {
                vertical = direction.y > 0 ? "Up" : "Down";
            }

            if (Mathf.Abs(direction.x) > Deadzone)
            {
                horizontal = direction.x > 0 ? "Right" : "Left";
            }

            idleFacing = (IdleFacing)Enum.Parse(typeof(IdleFacing), vertical + horizontal);
        }

        public Facing GetFacingDirection()
        {
            return facing;
        }

        public IdleFacing GetIdleFacingDirection()
        {
            return idleFacing;
        }

        /// <summary>
        /// Used after a map change: the actor arrives standing still, facing the stored idle
        /// direction.
        /// </summary>
        public void UpdateFacingDirectionOnScreenTransition(IdleFacing newIdleFacing)
        {
            idleFacing = newIdleFacing;
            facing = (Facing)Enum.Parse(typeof(Facing), newIdleFacing.ToString());
            IsMoving = false;
        }

        public static Vector3 RoundPosition(Vector3 position)
        {
            return new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
        }
    }
}
