/*
 * Feeds a glitch shader on a sprite through a per-renderer property block, so the shared material
 * stays untouched. Start builds a noise texture once at the size of the RectTransform. Update then
 * pushes that texture, with the current size, pixel size and intensity, every frame, in edit mode
 * too.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Behaviours.Sprites
{
    [ExecuteInEditMode]
    public class BattleBackgroundGlitch : MonoBehaviour
    {
        public SpriteRenderer SpriteRenderer;
        public RectTransform RectTransform;
        public int PixelSize = 1;
        public float GlitchIntensity;

        private int screenResolution;
        private Material material;
        private MaterialPropertyBlock materialPropertyBlock;
        private Texture2D noiseTexture; 

        public void Start()
        {
            if (SpriteRenderer == null)
            {
                SpriteRenderer = GetComponent<SpriteRenderer>();
            }

            if (RectTransform == null)
            {
                RectTransform = GetComponent<RectTransform>();
            }

            materialPropertyBlock = new MaterialPropertyBlock();
            SpriteRenderer.GetPropertyBlock(materialPropertyBlock);

            // Width and height are truncated to whole pixels. Point filtering and clamping keep
            // the noise as hard-edged blocks, and DontSave keeps the edit-mode texture out of the
            // saved scene.
            noiseTexture = new Texture2D((int) RectTransform.rect.width, (int)RectTransform.rect.height, TextureFormat.ARGB32, false);
            noiseTexture.hideFlags = HideFlags.DontSave;
            noiseTexture.wrapMode = TextureWrapMode.Clamp;
            noiseTexture.filterMode = FilterMode.Point;

            UpdateNoiseTexture();
        }

        private void Update()
        {
            // Rebuilds the block when Start hasn't created it, so the properties can still be
            // applied.
            if (materialPropertyBlock == null)
            {
                materialPropertyBlock = new MaterialPropertyBlock();
                SpriteRenderer.GetPropertyBlock(materialPropertyBlock);
            }

            if (SpriteRenderer != null && RectTransform != null && materialPropertyBlock != null)
            {
                materialPropertyBlock.SetFloat("_ImageSizeX", RectTransform.rect.width);
                materialPropertyBlock.SetFloat("_ImageSizeY", RectTransform.rect.height);
                materialPropertyBlock.SetFloat("_PixelSize", PixelSize);
                materialPropertyBlock.SetFloat("_GlitchIntensity", GlitchIntensity);

                if (noiseTexture != null)
                {
                    materialPropertyBlock.SetTexture("_NoiseTexture", noiseTexture);
                }

                SpriteRenderer.SetPropertyBlock(materialPropertyBlock);
            }
        }

        // DontSave keeps the texture from being unloaded with the scene, so it goes with its component.
        private void OnDestroy()
        {
            DestroyImmediate(noiseTexture);
        }

        private static Color RandomColor()
        {
            return new Color(Random.value, Random.value, Random.value, Random.value);
        }

        /// <summary>
        /// Fills the texture row by row. Each pixel has an 11% chance of a new random colour and
        /// otherwise repeats the last one. This forms horizontal runs averaging about nine pixels,
        /// which carry on across row ends. Apply uploads the pixels.
        /// </summary>
        private void UpdateNoiseTexture()
        {
            var color = RandomColor();

            for (var y = 0; y < noiseTexture.height; y++)
            {
                for (var x = 0; x < noiseTexture.width; x++)
                {
                    if (Random.value > 0.89f)
                    {
                        color = RandomColor();
                    }
                    noiseTexture.SetPixel(x, y, color);
                }
            }
            noiseTexture.Apply();
        }
    }
}
