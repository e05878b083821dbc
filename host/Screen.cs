// The host's `screen`: what a player would see and hear now — the active scene, visible texts, images,
// sprites and meshes (colour where not white, material and property-block values the code set, position,
// scale where not 1, animator state, box collider), bars (value/maximum), particle systems playing, the lights
// on and the ambient light, the camera's position, the selected UI element, the post-processing effects in
// force (with the shader passes their renderers drew), the audio clips playing and the mixer's parameters.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    internal static class Screen
    {
        public static string Print()
        {
            var sb = new StringBuilder();
            var scene = SceneManager.GetActiveScene();
            sb.AppendLine($"scene: {scene.name} ({scene.buildIndex})");
            var objects = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();

            foreach (var text in objects.SelectMany(g => g.GetComponents<Text>()))
            {
                if (Visible(text) && Icons(text) is var shown && shown != "") sb.AppendLine($"text: {shown.Replace("\n", " / ")}{(text.GetComponentInParent<Selectable>() is Selectable s && !s.IsInteractable() ? " (disabled)" : "")}");
            }
            foreach (var image in objects.SelectMany(g => g.GetComponents<Graphic>()))
            {
                if (image is Text || !Visible(image)) continue;
                var name = image is Image i ? i.sprite?.name : (image as RawImage)?.texture?.name;
                sb.AppendLine($"image: {name ?? "[" + image.name + "]"}{Colour(image.color)}{Values(image.material.values, null)}");
            }
            foreach (var bar in objects.SelectMany(g => g.GetComponents<Slider>()))
            {
                if (bar.isActiveAndEnabled && bar.GetComponentInParent<Canvas>() is Canvas c && c.enabled) sb.AppendLine($"bar: {bar.name} {Value(bar.value)}/{Value(bar.maxValue)}");
            }
            foreach (var r in objects.SelectMany(g => g.GetComponents<Renderer>()))
            {
                var sprite = r as SpriteRenderer;
                if (!r.enabled || !(r is MeshRenderer) && (sprite?.sprite == null || sprite.color.a <= 0)) continue;
                var what = sprite != null ? $"sprite: {sprite.sprite.name}{Colour(sprite.color)}" : $"mesh: {r.name}";
                sb.AppendLine($"{what}{Values(r.sharedMaterial?.values, r.block)}{Place(r)}");
                if (r.GetComponent<BoxCollider>() is BoxCollider box && box.enabled) sb.AppendLine($"collider: {r.name} {Vec(box.size)} {LayerMask.LayerToName(r.gameObject.layer)}");
            }
            foreach (var particles in objects.SelectMany(g => g.GetComponents<ParticleSystem>()))
            {
                if (particles.isPlaying) sb.AppendLine($"particles: {particles.name}");
            }
            foreach (var light in objects.SelectMany(g => g.GetComponents<Light>()))
            {
                if (light.enabled) sb.AppendLine($"light: {light.name} {Value(light.intensity)}{Colour(light.color)}");
            }
            sb.AppendLine($"light: ambient {Value(RenderSettings.ambientIntensity)}{Colour(RenderSettings.ambientLight)}");
            if (Camera.main != null) sb.AppendLine($"camera: {Camera.main.transform.position}");
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            var label = selected != null ? selected.GetComponentInChildren<Text>()?.text : null;
            if (selected != null && selected.activeInHierarchy) sb.AppendLine($"selected: {selected.name}{(string.IsNullOrEmpty(label) || label == selected.name ? "" : $" ({Rich(label)})")}");
            foreach (var effect in UnityEngine.Rendering.PostProcessing.PostProcessFrame.Last)
            {
                sb.AppendLine($"effect: {effect}");
                foreach (var pass in effect.Commands.Where(c => c.Kind == "Blit" && c.Shader != "Hidden/PostProcessing/Copy")) sb.AppendLine($"  {pass}");
            }
            foreach (var source in AudioSource.All)
            {
                if (source.isActiveAndEnabled && source.PlayingClip) sb.AppendLine($"audio: {source.clip.name}");
                foreach (var (clip, _) in source.OneShots) sb.AppendLine($"audio: {clip.name}");
            }
            foreach (var mixer in Engine.AllArt().OfType<UnityEngine.Audio.AudioMixer>().Where(m => m.parameters.Count > 0))
            {
                sb.AppendLine($"mixer: {mixer.name} [{string.Join(", ", mixer.parameters.OrderBy(p => p.Key, System.StringComparer.Ordinal).Select(p => $"{p.Key}={Value(p.Value)}"))}]");
            }
            return sb.ToString().TrimEnd();
        }

        // A TextPic shows each icon's sprite in place of its name.
        private static string Icons(Text t) => t is UnityEngine.UI.Extensions.TextPic p
            ? p.inspectorIconList.Where(i => i.sprite != null).Aggregate(Rich(t.text), (s, i) => s.Replace(i.name, $"<{i.sprite.name}>")) : Rich(t.text);

        // Rich text as drawn: text in a fully transparent colour is not seen, and the tags are not shown.
        private static string Rich(string s) => System.Text.RegularExpressions.Regex.Replace(
            System.Text.RegularExpressions.Regex.Replace(s, "<color=#[0-9A-Fa-f]{6}00>.*?</color>", ""), "</?(color|b|i|size)(=[^>]*)?>", "");

        // Shown, and not wholly off the screen (as a bar parked beyond an edge is); a camera-space or world-space
        // canvas is placed on the screen through its camera.
        private static bool Visible(Graphic g)
        {
            if (!g.IsShown) return false;
            var corners = new Vector3[4];
            ((RectTransform)g.transform).GetWorldCorners(corners);
            var canvas = g.GetComponentInParent<Canvas>();
            if (canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null)
            {
                for (int i = 0; i < 4; i++) corners[i] = canvas.worldCamera.WorldToScreenPoint(corners[i]);
            }
            return corners[2].x > 0 && corners[0].x < UnityEngine.Screen.width && corners[2].y > 0 && corners[0].y < UnityEngine.Screen.height;
        }

        private static string Value(object v) => v is float f ? f.ToString("0.###", CultureInfo.InvariantCulture) : v is Object o ? o.name : v?.ToString() ?? "null";

        private static string Vec(Vector3 v) => $"({Value(v.x)}, {Value(v.y)}, {Value(v.z)})";

        // Where a renderer's object is, its scale where not 1, and the state its animator plays with how far into it.
        private static string Place(Component c)
        {
            var place = $" at {Vec(c.transform.position)}{(c.transform.lossyScale != Vector3.one ? " scale " + Vec(c.transform.lossyScale) : "")}";
            var animator = c.GetComponent<Animator>();
            if (animator == null || !animator.isActiveAndEnabled) return place;
            var info = animator.GetCurrentAnimatorStateInfo(0);
            var state = animator.runtimeAnimatorController?.States.Select(s => s.name).FirstOrDefault(info.IsName);
            return state == null ? place : $"{place} {state} {Value(info.normalizedTime)}";
        }

        private static string Colour(Color c) =>
            c == Color.white ? "" : string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);

        // The values set on a material, then those of a renderer's property block.
        private static string Values(PropertyValues material, PropertyValues block)
        {
            var values = new List<string>();
            if (material != null) values.AddRange(material.ByName().Select(v => $"{v.Key}={Value(v.Value)}"));
            if (block != null) values.AddRange(block.ByName().Select(v => $"{v.Key}={Value(v.Value)}"));
            return values.Count == 0 ? "" : " [" + string.Join(", ", values) + "]";
        }
    }
}
