/*
 * Marks a point on an actor that other battle code can look up by kind. BattleDamage, for one,
 * searches an actor's children for the Damage kind and uses that position as the hit location. In
 * the editor, while DrawGizmos is on, the point is drawn as a small cross coloured by its kind.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class ActorCenterPoint : JMMonoBehaviour
    {
        public CenterPointType CenterPointType;
        public bool DrawGizmos = true;

        private void OnDrawGizmos()
        {
            if (!DrawGizmos)
            {
                return;
            }

            Color color = Color.magenta;
            // Each kind gets its own colour so markers that overlap can be told apart. Any kind
            // not listed here falls back to grey.
            switch (CenterPointType)
            {
                case CenterPointType.Damage:
                    color = Color.red;
                    break;
                case CenterPointType.Text:
                    color = Color.magenta;
                    break;
                case CenterPointType.StatusEffects:
                    color = Color.blue;
                    break;
                case CenterPointType.SelectionIcon:
                    color = Color.green;
                    break;
                default:
                    color = Color.grey;
                    break;
            }

            Gizmos.color = color;

            // Two 8-unit lines, first horizontal and then vertical, crossing at the marker's
            // position.
            Gizmos.DrawLine(transform.position - new Vector3(4, 0), transform.position + new Vector3(4, 0));
            Gizmos.DrawLine(transform.position - new Vector3(0, 4), transform.position + new Vector3(0, 4));
        }
    }
}
