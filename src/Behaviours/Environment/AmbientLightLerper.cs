/*
 * A trigger zone that blends the scene's ambient light while the player walks through it: at the
 * bottom edge of the zone (lowest z) the light is FromColor/FromIntensity, at the top edge
 * ToColor/ToIntensity, and in between it is interpolated by the player's position. A portal can
 * also name one as its starting light (WorldController sets its From or To values on arrival).
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours.Environment
{
    public class AmbientLightLerper : JMMonoBehaviour
    {
        public Color FromColor = Color.white;
        public float FromIntensity = 1f;
        public Color ToColor = Color.white;
        public float ToIntensity = 1f;

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.tag != "Player")
            {
                return;
            }

            var bounds = GetComponent<Collider>().bounds;
            var t = Mathf.InverseLerp(bounds.min.z, bounds.max.z, other.transform.position.z);

            RenderSettings.ambientLight = Color.Lerp(FromColor, ToColor, t);
            RenderSettings.ambientIntensity = Mathf.Lerp(FromIntensity, ToIntensity, t);
        }
    }
}
