/*
 * Attaches an integer EnemyIndex to a GameObject so that other code can read it.
 */
using UnityEngine;

namespace Code.Game.Gui.Widgets
{
    public class EnemySelectButton : MonoBehaviour
    {
        public int EnemyIndex;
    }
}
