/*
 * Holds a 2D offset from the object's own position and returns the shifted point with the original
 * depth kept. In the editor it draws that point as a yellow marker. BattleDamage reads Offset.y
 * from a copy on its parents when it aligns an effect to the bottom.
 */
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class ActorPositionOffset : MonoBehaviour
    {
        public Vector2 Offset = Vector2.zero;
        public bool DrawGizmos = true;

        public Vector3 GetOffsetPosition()
        {
            // z is taken unchanged. For example, position (10,20,5) with Offset (3,-2) gives
            // (13,18,5).
            return new Vector3(transform.position.x + Offset.x, transform.position.y + Offset.y, transform.position.z);
        }

        private void OnDrawGizmos()
        {
            if (DrawGizmos)
            {
                var offset = new Vector3(Offset.x, Offset.y, 0f);
                Gizmos.color =  Color.yellow;
                // A wide 64-unit horizontal stroke with a short 8-unit vertical tick, so the
                // offset point is easy to find.
                Gizmos.DrawLine(transform.position + offset + new Vector3(-32, 0), transform.position + offset + new Vector3(32, 0));
                Gizmos.DrawLine(transform.position + offset + new Vector3(0, 4), transform.position + offset + new Vector3(0, -4));
            }
        }
    }
}
