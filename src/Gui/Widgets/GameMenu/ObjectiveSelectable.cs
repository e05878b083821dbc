/*
 * Holds the Objective that a game-menu list entry stands for.
 */
using Code.Game.ScriptableObjects.Objectives;
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class ObjectiveSelectable : MonoBehaviour
    {
        public Objective Objective;
    }
}
