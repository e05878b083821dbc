/*
 * Animates a glitch shader on a UI image or sprite with three independent random timers, for
 * displacement, block and scan-line effects. Each timer alternates between an idle phase and an
 * active phase, each lasting a random time up to its interval. Starting an active phase rolls
 * fresh random strengths within the threshold fields. Every frame Update advances the three timers
 * first, then copies the resulting flags and amounts to the material, with each flag also gated by
 * its master switch. The amount and target fields are public, but the timers overwrite them while
 * running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Code.Game.Behaviours
{
    public class TitleGlitchBehaviour : MonoBehaviour
    {
        public Image Image;
        public bool IsSprite;

        [Range(0f, 5f)]
        public float DisplaceInterval;
        [Range(0f, 5f)]
        public float BlockInterval;
        [Range(0f, 5f)]
        public float ScanInterval;

        public bool MasterDisplaceEnabled = true;
        public bool MasterBlockEnabled = true;
        public bool MasterScanEnabled = true;

        public float DisplaceXAmount = 0f;
        public float DisplaceYAmount = 0f;
        [Range(0f, 1f)]
        public float DisplaceXThreshold = 0.5f;
        [Range(0f, 1f)]
        public float DisplaceYThreshold = 0.5f;
        public float DisplaceXTarget = 0f;
        public float DisplaceYTarget = 0f;
        public int DisplaceFlip = 0;

        [Range(1f, 256f)]
        public float BlockThresholdMin;
        [Range(1f, 256f)]
        public float BlockThreshold;
        public float BlockAmount;

        [Range(0f, 1f)]
        public float ScanXThreshold;
        [Range(0f, 1f)]
        public float ScanYThreshold;
        public float ScanXAmount1 = 0;
        public float ScanXAmount2 = 0;
        public float ScanYAmount1 = 0;
        public float ScanYAmount2 = 0;

        public Material Material;
        private bool displaceEnabled = false;
        private float displaceTime = 0f;
        private bool blockEnabled = false;
        private float blockTime = 0f;
        private bool scanXEnabled = false;
        private bool scanYEnabled = false;
        private float scanXTime = 0f;
        private float scanYTime = 0f;

        private void Start()
        {
            // Falls back to the Image's material when none is assigned; if both are missing,
            // Update only runs the timers.
            if (Material == null && Image != null)
            {
                Material = Image.material;
            }

            // Random initial countdowns stagger the effects so they don't all fire on the first
            // frame. An interval of 0 makes that timer fire at once and toggle every frame after.
            displaceTime = Random.Range(0f, DisplaceInterval);
            blockTime = Random.Range(0f, BlockInterval);
            scanXTime = Random.Range(0f, ScanInterval);
            scanYTime = Random.Range(0f, ScanInterval);
        }

        private void Update()
        {
            UpdateDisplace();
            UpdateBlock();
            UpdateScan();

            if (Material != null)
            {
                // Each shader switch is on only while its effect is in its active phase and its
                // master switch is set.
                Material.SetInt("_DisplaceEnabled", displaceEnabled && MasterDisplaceEnabled ? 1 : 0);
                Material.SetFloat("_DisplaceX", DisplaceXAmount);
                Material.SetFloat("_DisplaceY", DisplaceYAmount);
                Material.SetFloat("_DisplaceFlip", DisplaceFlip);

                Material.SetFloat("_BlockEnabled", blockEnabled && MasterBlockEnabled ? 1 : 0);
                Material.SetFloat("_BlockAmount", BlockAmount);

                Material.SetFloat("_ScanXEnabled", scanXEnabled && MasterScanEnabled ? 1 : 0);
                Material.SetFloat("_ScanYEnabled", scanYEnabled && MasterScanEnabled ? 1 : 0);
                Material.SetFloat("_ScanXAmount1", ScanXAmount1);
                Material.SetFloat("_ScanXAmount2", ScanXAmount2);
                Material.SetFloat("_ScanYAmount1", ScanYAmount1);
                Material.SetFloat("_ScanYAmount2", ScanYAmount2);

                Material.SetInt("_IsSprite", IsSprite ? 1 : 0);
            }
        }

        /// <summary>
        /// While active, each displacement amount grows from 0 by its target per second and is
        /// capped at the target, so it reaches full strength after one second. For example, a
        /// target of 0.4 at 0.1 s per frame rises 0.04 per frame and stops at 0.4. When the phase
        /// ends, both amounts drop back to 0.
        /// </summary>
        private void UpdateDisplace()
        {
            displaceTime -= Time.deltaTime;

            if (displaceEnabled)
            {
                if (displaceTime < 0)
                {
                    displaceEnabled = false;
                    displaceTime = Random.Range(0f, DisplaceInterval);

                    DisplaceXAmount = 0f;
                    DisplaceYAmount = 0f;
                }
                else
                {
                    DisplaceXAmount += DisplaceXTarget * Time.deltaTime;
                    DisplaceYAmount += DisplaceYTarget * Time.deltaTime;

                    DisplaceXAmount = DisplaceXAmount > DisplaceXTarget ? DisplaceXTarget : DisplaceXAmount;
                    DisplaceYAmount = DisplaceYAmount > DisplaceYTarget ? DisplaceYTarget : DisplaceYAmount;
                }
            }
            else
            {
                if (displaceTime < 0)
                {
                    displaceEnabled = true;
                    DisplaceXTarget = Random.Range(0f, DisplaceXThreshold);
                    DisplaceYTarget = Random.Range(0f, DisplaceYThreshold);
                    displaceTime = Random.Range(0f, DisplaceInterval);

                    DisplaceXAmount = 0f;
                    DisplaceYAmount = 0f;

                    // Random.Range with ints excludes 10, so only values 6 to 9 set the flip: four
                    // chances in ten.
                    DisplaceFlip = Random.Range(0, 10) > 5 ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// The block effect keeps one random amount between BlockThresholdMin and BlockThreshold
        /// for a whole active phase. Unlike the other effects, the amount isn't reset when the
        /// phase ends.
        /// </summary>
        private void UpdateBlock()
        {
            blockTime -= Time.deltaTime;

            if (!blockEnabled)
            {
                if (blockTime < 0)
                {
                    blockEnabled = true;
                    blockTime = Random.Range(0f, BlockInterval);

                    BlockAmount = Random.Range(BlockThresholdMin, BlockThreshold);
                }
            }
            else
            {
                if (blockTime < 0)
                {
                    blockEnabled = false;
                    blockTime = Random.Range(0f, BlockInterval);
                }
            }
        }

        /// <summary>
        /// The horizontal and vertical scan effects keep separate timers but share ScanInterval.
        /// </summary>
        private void UpdateScan()
        {
            scanXTime -= Time.deltaTime;

            if (scanXEnabled)
            {
                if (scanXTime < 0)
                {
                    scanXEnabled = false;
                    scanXTime = Random.Range(0f, ScanInterval);
                }
                else
                {
                    // Both scan amounts fade toward 0 and are clamped there, the first at 0.5 per
                    // second and the second at 1/3 per second. A starting value of 0.6 fades out
                    // after 1.2 s and 1.8 s.
                    ScanXAmount1 -= Time.deltaTime / 2f;
                    ScanXAmount2 -= Time.deltaTime / 3f;

                    ScanXAmount1 = ScanXAmount1 < 0 ? 0 : ScanXAmount1;
                    ScanXAmount2 = ScanXAmount2 < 0 ? 0 : ScanXAmount2;
                }
            }
            else
            {
                if (scanXTime < 0)
                {
                    scanXEnabled = true;
                    scanXTime = Random.Range(0f, ScanInterval);

                    // New strengths are drawn from 0 up to the axis threshold each time the scan
                    // turns on.
                    ScanXAmount1 = Random.Range(0f, ScanXThreshold);
                    ScanXAmount2 = Random.Range(0f, ScanXThreshold);
                }
            }

            scanYTime -= Time.deltaTime;

            if (scanYEnabled)
            {
                if (scanYTime < 0)
                {
                    scanYEnabled = false;
                    scanYTime = Random.Range(0f, ScanInterval);
                }
                else
                {
                    ScanYAmount1 -= Time.deltaTime / 2f;
                    ScanYAmount2 -= Time.deltaTime / 3f;

                    ScanYAmount1 = ScanYAmount1 < 0 ? 0 : ScanYAmount1;
                    ScanYAmount2 = ScanYAmount2 < 0 ? 0 : ScanYAmount2;
                }
            }
            else
            {
                if (scanYTime < 0)
                {
                    scanYEnabled = true;
                    scanYTime = Random.Range(0f, ScanInterval);

                    ScanYAmount1 = Random.Range(0f, ScanYThreshold);
                    ScanYAmount2 = Random.Range(0f, ScanYThreshold);
                }
            }
        }
    }
}
