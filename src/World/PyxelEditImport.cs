/*
 * On Awake, points every MeshRenderer on this object and its children at the assigned tile
 * texture, with white colour, through per-renderer property blocks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.World
{
    /// <summary>
    /// ExecuteInEditMode makes Awake run in the editor as well, so the texture shows without
    /// entering play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class PyxelEditImport : MonoBehaviour
    {
        public TextAsset Tilemap;
        public Texture2D TileMapTexture;
        public bool IsV2Template = true;
        public string CollisionLayer;
        public Material TileMaterial;
        public Material TileMaterialTransparent;
        public Material RainMaskMaterial;
        public List<GameObject> RainTiles = new List<GameObject>();
        public int ChunkSize = 4;
        public bool CombineMeshes;
        private void Awake()
        {
            SetMaterialTexture();
        }

        public void SetMaterialTexture()
        {
            var meshRenderers = GetComponentsInChildren<MeshRenderer>();

            foreach (var meshRenderer in meshRenderers)
            {
                var mpb = new MaterialPropertyBlock();
                // Reading the current block first keeps other properties already set on the
                // renderer. The block overrides _MainTex and _Color without changing the shared
                // material.
                meshRenderer.GetPropertyBlock(mpb);
                mpb.SetTexture("_MainTex", TileMapTexture);
                mpb.SetColor("_Color", Color.white);
                meshRenderer.SetPropertyBlock(mpb);
            }
        }
    }
}
