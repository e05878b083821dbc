/*
 * Binds a baked texture and material to the first MeshRenderer under CombinedSprites, in edit mode
 * as well as play. ResetTexture runs at start and from the scene initializer's button. Its fresh
 * property block replaces any block already on that renderer.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Behaviours.Sprites
{
    [ExecuteInEditMode]
    public class SpriteBaker : MonoBehaviour
    {
        [InfoBox("Add one SpriteBaker per material used within the object.")]
        public GameObject CombinedSprites;
        public Material Material;
        public Texture2D Texture;
        public Mesh Mesh;

        public void Start()
        {
            ResetTexture();
        }

        public void ResetTexture()
        {
            if (CombinedSprites)
            {
                var meshRenderer = CombinedSprites.GetComponentInChildren<MeshRenderer>();
                var materialPropertyBlock = new MaterialPropertyBlock();
                materialPropertyBlock.SetTexture("_MainTex", Texture);
                meshRenderer.SetPropertyBlock(materialPropertyBlock);
                meshRenderer.sharedMaterial = Material;
            }
        }
    }
}
