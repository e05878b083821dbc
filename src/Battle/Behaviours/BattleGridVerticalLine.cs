/*
 * Makes a LineRenderer's second point slide into its authored position. The point starts
 * StartingPositionIncrement to the right and eases in over TimeToLerp seconds. Objects with no
 * LineRenderer, or with fewer than two points, are left alone.
 */
using System.Collections;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class BattleGridVerticalLine : MonoBehaviour
    {
        public float StartingPositionIncrement = 250;
        public float TimeToLerp = .75f;
        public void Start()
        {
            var lineRenderer = GetComponent<LineRenderer>();
            if (lineRenderer != null && lineRenderer.positionCount >= 2)
            {
                var endPosition = lineRenderer.GetPosition(1);
                StartCoroutine(moveToPosition(lineRenderer, endPosition));
            }
        }

        /// <summary>
        /// t follows a sine curve from 0 toward 1, moving fast at first and slowing near the end.
        /// Halfway through, at 0.375 of 0.75 s, t is sin(π/4) ≈ 0.71, so the point is 71% of the
        /// way there.
        /// </summary>
        private IEnumerator moveToPosition(LineRenderer lineRenderer, Vector3 bottomPosition)
        {
            float elapsedTime = 0f;
            var startingPosition = new Vector3(bottomPosition.x + StartingPositionIncrement, bottomPosition.y, bottomPosition.z);
            while (elapsedTime < TimeToLerp)
            {
                float t = Mathf.Sin(elapsedTime / TimeToLerp * Mathf.PI * .5f);
                Vector3 position = Vector3.Lerp(startingPosition, bottomPosition, t);
                lineRenderer.SetPosition(1, position);
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            // The loop stops before t reaches 1, so the final position is set explicitly.
            lineRenderer.SetPosition(1, bottomPosition);
        }
        
    }
}
