// Stand-in for InControl's UI input module (InControl.InControlInputModule): each frame the event system
// runs it, a press of the move action (or its repeat while held) sends a move to the selected object, which
// moves the selection along its navigation; the submit and cancel actions send submit and cancel to it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
    public class InControlInputModule : BaseInputModule
    {
        [field: NonSerialized] public PlayerAction SubmitAction { get; set; }
        [field: NonSerialized] public PlayerAction CancelAction { get; set; }
        [field: NonSerialized] public PlayerTwoAxisAction MoveAction { get; set; }

        /// <summary>Selects the event system's first selected object when nothing is selected.</summary>
        public override void ActivateModule()
        {
            var es = eventSystem;
            if (es != null && es.currentSelectedGameObject == null && es.firstSelectedGameObject != null)
            {
                es.SetSelectedGameObject(es.firstSelectedGameObject, GetBaseEventData());
            }
        }

        public override void Process()
        {
            var es = eventSystem;
            if (es == null || !es.sendNavigationEvents) return;

            var dir = MoveDirectionPressed();
            if (dir != MoveDirection.None && es.currentSelectedGameObject != null)
            {
                ExecuteEvents.Execute(es.currentSelectedGameObject, new AxisEventData(es) { moveDir = dir }, ExecuteEvents.moveHandler);
            }
            if (SubmitAction != null && SubmitAction.WasPressed)
            {
                ExecuteEvents.Execute(es.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.submitHandler);
            }
            if (CancelAction != null && CancelAction.WasPressed)
            {
                ExecuteEvents.Execute(es.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.cancelHandler);
            }
        }

        private MoveDirection MoveDirectionPressed()
        {
            if (MoveAction == null) return MoveDirection.None;
            if (Moved(MoveAction.Up)) return MoveDirection.Up;
            if (Moved(MoveAction.Down)) return MoveDirection.Down;
            if (Moved(MoveAction.Left)) return MoveDirection.Left;
            if (Moved(MoveAction.Right)) return MoveDirection.Right;
            return MoveDirection.None;
        }

        private static bool Moved(OneAxisInputControl control) => control.WasPressed || control.WasRepeated;
    }
}
