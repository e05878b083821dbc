// Stand-in for UnityEngine.Camera, Light and RenderSettings: no image is made; a camera keeps its lens
// settings and projects points between the world and the screen (UnityEngine.Screen's size) from its
// transform; lights and the ambient light keep the values set on them.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();

        internal Camera()
        {
            all.Add(this);
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks.Add(() =>
        {
            all.Clear();
            RenderSettings.Reset();
        });

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    ?? all.FirstOrDefault(c => c.isActiveAndEnabled);
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => pixelWidth / (float)pixelHeight;

        // Half the width and height of the view at a distance in front of the camera, in world units.
        private Vector2 HalfView(float depth)
        {
            float h = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        /// <summary>Pixels from the screen's bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfView(p.z);
            return new Vector3((p.x / half.x + 1) * 0.5f * pixelWidth, (p.y / half.y + 1) * 0.5f * pixelHeight, p.z);
        }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static float ambientIntensity { get; set; }

        // Unity's defaults for a new scene.
        internal static void Reset()
        {
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
            ambientIntensity = 1f;
        }

        static RenderSettings() => Reset();
    }
}
