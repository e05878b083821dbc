// Stand-in for Unity's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer), TextMesh and
// ParticleSystem: nothing is drawn; they keep what the scripts and the scene set on them, which the host
// prints as what the screen shows.
using System;
using StandIn;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material sharedMaterialValue;
        [NonSerialized] private Material instance;

        /// <summary>The values of the last property block set on this renderer.</summary>
        internal readonly PropertyValues block = new PropertyValues();

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => sharedMaterialValue;
            set => sharedMaterialValue = value;
        }

        /// <summary>This renderer's own copy of its material, made on first access as Unity does.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterialValue == null) return null;
                if (instance != sharedMaterialValue)
                {
                    instance = new Material(sharedMaterialValue) { name = sharedMaterialValue.name + " (Instance)" };
                    sharedMaterialValue = instance;
                }
                return instance;
            }
            set => sharedMaterialValue = value;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.values.CopyFrom(block);

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) block.Clear();
            else block.CopyFrom(properties.values);
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        // A new sprite renderer draws with Unity's default sprite material.
        internal SpriteRenderer()
        {
            sharedMaterial = Engine.Art<Material>("Sprites-Default");
        }

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public Vector3 GetPosition(int index) => positions[index];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        // Play and Stop act on the child systems too, as by default in Unity.
        public void Play() => SetPlaying(true);

        public void Stop() => SetPlaying(false);

        private void SetPlaying(bool playing)
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.isPlaying = playing;
        }
    }
}
