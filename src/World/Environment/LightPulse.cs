/*
 * Builds, once at start, an endlessly repeating DOTween sequence that pulses one or more lights
 * and the emission colour of one or more materials. Each of the Loops steps tweens every target
 * together to a random intensity over a random duration. A step's material colour follows that
 * step's light intensity, either directly or through ScaleNumber when material bounds are set.
 * Random values are drawn only in Start, so the same pattern repeats until OnDestroy kills the
 * sequence.
 */
using Code.Utils;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Code.Game.World.Environment
{
    public class LightPulse : JMMonoBehaviour
    {
        public Light Light;
        public List<Light> Lights = new List<Light>();
        public Material Material;
        public List<Material> Materials;
        public Color OriginalMaterialColor;
        public float MaxIntensity;
        public float MinIntensity;
        public float MaxMaterialIntensity = -1;
        public float MinMaterialIntensity = -1;
        public float MaterialMultiplier = 1;
        [Range(1,32)]
        public int Loops = 6;
        public float MaxTimeSeconds;
        public float MinTimeSeconds;

        private Sequence lightSequence;
        private Sequence materialSequence;

        public void Start()
        {
            // Replaces any inspector-assigned Light with the first Light on this object or its
            // children, or null when there is none.
            Light = GetComponentInChildren<Light>();
            var Intensities = new float[1];
            // When Loops is 1, no random draw happens: the single step goes to MinIntensity over
            // MinTimeSeconds.
            if(Loops > 1)
            {
                 Intensities = new float[Loops];
                for (int i = 0; i < Loops; i++)
                {
                    Intensities[i] = Random.Range(MinIntensity, MaxIntensity);
                }
            } else
            {
                Intensities = new float[] { MinIntensity };
            }

            var times = new float[1];
            if (Loops > 1)
            {
                times = new float[Loops];
                for (int i = 0; i < Loops; i++)
                {
                    times[i] = (Random.Range(MinTimeSeconds, MaxTimeSeconds));
                }
            } else
            {
                times = new float[] { MinTimeSeconds };
            }

            var materialIntensities = new float[1];
            if (Loops > 1)
            {
                materialIntensities = new float[Loops];
                for (int i = 0; i < Loops; i++)
                {
                    materialIntensities[i] = Random.Range(MinMaterialIntensity, MaxMaterialIntensity);
                }
            }
            else
            {
                materialIntensities = new float[] { MinMaterialIntensity };
            }

            lightSequence = DOTween.Sequence();
            for (int i=0;i<Loops;i++)
            {
                var sequence = DOTween.Sequence();
                if (Light != null)
                {
                    sequence.Append(Light.DOIntensity(Intensities[i], times[i]));
                }
                if (Lights.Count > 0)
                {
                    foreach (var light in Lights)
                    {
                        sequence.Join(light.DOIntensity(Intensities[i], times[i]));
                    }
                }
                float newMaterialIntensity = 1;
                // Both bounds default to -1, which means the material follows the light intensity
                // unchanged. Both must be above -1 to use the material range.
                if (MinMaterialIntensity > -1 && MaxMaterialIntensity > -1) //Are we decoupling material intensity from light?
                {
                    newMaterialIntensity = ScaleNumber(MinIntensity, MaxIntensity, MinMaterialIntensity, MaxMaterialIntensity, Intensities[i]);
                }
                else
                {
                    newMaterialIntensity = Intensities[i];
                }
                // Multiplying a Color by a float scales all four channels, alpha included: colour
                // (1, 0.5, 0, 1) with intensity 2 and MaterialMultiplier 1.5 gives (3, 1.5, 0, 3).
                var newColor = OriginalMaterialColor * (newMaterialIntensity * MaterialMultiplier);
                if (Material != null)
                {
                    sequence.Join(Material.DOColor(newColor, "_EmissionColor", times[i]));
                }
                if (Materials.Count > 0)
                {
                    foreach (var material in Materials)
                    {
                        sequence.Join(material.DOColor(newColor, "_EmissionColor", times[i]));
                    }
                }
                // Steps play one after another, while the tweens inside a step run together
                // through Join.
                lightSequence.Append(sequence);
            }
            // SetLoops(-1) repeats the whole sequence without end.
            lightSequence.SetLoops(-1).Play();
        }

        public void OnDestroy()
        {
            // Stops the infinite sequence so it no longer tweens these lights and materials.
            lightSequence.Kill();
        }
    }
}
