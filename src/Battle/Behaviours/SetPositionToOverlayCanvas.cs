/*
 * Only holds a reference to an overlay canvas and has no behaviour of its own.
 */
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class SetPositionToOverlayCanvas : MonoBehaviour
    {
        public Canvas OverlayCanvas;
    }
}
