/*
 * A trigger zone that fades the environment sound while the player walks through it, from 0 to
 * 100 percent between its bottom edge (lowest z) and its top edge; Direction says which edge is
 * the silent one. A portal can also name one as its starting volume.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours.Environment
{
    public class AmbientSFXLerper : JMMonoBehaviour
    {
        public AmbientSFXLerperDirection Direction = AmbientSFXLerperDirection.VertialBottomIsMin;

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.tag != "Player")
            {
                return;
            }

            var bounds = GetComponent<Collider>().bounds;
            var t = Mathf.InverseLerp(bounds.min.z, bounds.max.z, other.transform.position.z);
            var percent = Direction == AmbientSFXLerperDirection.VertialBottomIsMin ? t * 100f : (1f - t) * 100f;

            AudioController.Instance.SetEnvironmentalFX(percent);
        }
    }
}
