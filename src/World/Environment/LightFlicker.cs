/*
 * Runs an endless coroutine that switches lights, a pair of on/off sprite objects and a set of
 * renderer materials between on and off together. Each round has one or two long on/off cycles of
 * random length, then a burst of rapid off/on flickers ending in the on state. Each helper skips
 * targets that are not assigned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.World.Environment
{
    public class LightFlicker : MonoBehaviour
    {
        public Light light;
        public List<Light> Lights;
        public float TimeMin = 1;
        public float TimeMax = 6;
        public float OffTimeMin = 0.1f;
        public float OffTimeMax = 1;
        public int FlickerAmountMin = 1;
        public int FlickerAmount = 20;
        public GameObject OnSprite;
        public GameObject OffSprite;
        public List<SpriteRenderer> SpriteRenderersForMaterial = new List<SpriteRenderer>();
        public Material OnMaterial;
        public Material OffMaterial;

        public void Start()
        {
            setLight(true);
            setSprites(true);
            setMaterial(true);

            StartCoroutine(Flicker());
        }

        public System.Collections.IEnumerator Flicker()
        {
            while (true)
            {
                //Amount of times it will flick on and off at the beginning while rebooting
                for(int i= 0; i < Random.Range(1,3);i++)
                {
                    setLight(true);
                    setSprites(true);
                    setMaterial(true);
                    // The float Random.Range includes both ends: on for TimeMin to TimeMax, then
                    // off for OffTimeMin to OffTimeMax.
                    yield return new WaitForSeconds(Random.Range(TimeMin,TimeMax));
                    setLight(false);
                    setSprites(false);
                    setMaterial(false);
                    yield return new WaitForSeconds(Random.Range(OffTimeMin,OffTimeMax));
                }

                //mini flickers
                var flickerAmount = Random.Range(FlickerAmountMin, FlickerAmount);
                // The int draw excludes FlickerAmount, so the defaults give 1 to 19 flickers, each
                // off and then on for 0.02 to 0.1 each time.
                for (int i = 0; i < flickerAmount; i++)
                {
                    setLight(false);
                    setSprites(false);
                    setMaterial(false);
                    yield return new WaitForSeconds(Random.Range(0.02f, 0.1f));
                    setLight(true);
                    setSprites(true);
                    setMaterial(true);
                    yield return new WaitForSeconds(Random.Range(0.02f, 0.1f));
                }

                // Waits one frame before the next round starts.
                yield return null;
            }
        }

        private void setSprites(bool on)
        {
            if (OnSprite != null)
            {
                OnSprite.SetActive(on);
            }
            if (OffSprite != null)
            {
                // The off sprite always shows the opposite state of the on sprite.
                OffSprite.SetActive(!on);
            }
        }
        private void setLight(bool on)
        {
            if (light != null)
            {
                light.enabled = on;
            }

            foreach(Light l in Lights)
            {
                l.enabled = on;
            }
        }
        private void setMaterial(bool on)
        {
            // Materials change only when the list has entries and both materials are assigned.
            // Assigning .material gives each renderer its own material instance.
            if (SpriteRenderersForMaterial.Count > 0 && OnMaterial != null && OffMaterial != null)
            {
                for(int i = 0; i < SpriteRenderersForMaterial.Count; i++)
                {
                    SpriteRenderersForMaterial[i].material = on ? OnMaterial : OffMaterial;
                }
            }
        }
    }
}
