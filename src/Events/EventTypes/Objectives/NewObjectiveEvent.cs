/*
 * Hands a new Objective to listeners, stored by reference as passed to the constructor.
 */
using Code.Game.ScriptableObjects.Objectives;

namespace Code.Events.EventTypes.Objectives
{
    public class NewObjectiveEvent : GameEvent
    {
        public Objective Objective;

        public NewObjectiveEvent(Objective objective)
        {
            Objective = objective;
        }
    }
}
