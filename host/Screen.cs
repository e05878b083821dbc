// The host's `screen`: what a player would see and hear now — the active scene, visible texts, images and
// sprites (colour where not white, material values the code set), the selected UI element, the
// post-processing effects in force and the audio clips playing.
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
                if (Visible(text) && !string.IsNullOrEmpty(text.text)) sb.AppendLine($"text: {text.text.Replace("\n", " / ")}");
            }
            foreach (var image in objects.SelectMany(g => g.GetComponents<Graphic>()))
            {
                if (image is Text || !Visible(image)) continue;
                var name = image is Image i ? i.sprite?.name : (image as RawImage)?.texture?.name;
                sb.AppendLine($"image: {name ?? "[" + image.name + "]"}{Colour(image.color)}");
            }
            foreach (var sprite in objects.SelectMany(g => g.GetComponents<SpriteRenderer>()))
            {
                if (!sprite.enabled || sprite.sprite == null || sprite.color.a <= 0) continue;
                sb.AppendLine($"sprite: {sprite.sprite.name}{Colour(sprite.color)}{Materials(sprite)}");
            }
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (selected != null) sb.AppendLine($"selected: {selected.name}");
            foreach (var effect in UnityEngine.Rendering.PostProcessing.PostProcessFrame.Last)
            {
                sb.AppendLine($"effect: {effect}");
            }
            foreach (var source in AudioSource.All)
            {
                if (source.isActiveAndEnabled && source.PlayingClip) sb.AppendLine($"audio: {source.clip.name}");
                foreach (var (clip, _) in source.OneShots) sb.AppendLine($"audio: {clip.name}");
            }
            return sb.ToString().TrimEnd();
        }

        private static bool Visible(Graphic g) => g.IsShown;

        private static string Value(object v) => v is float f ? f.ToString("0.###", CultureInfo.InvariantCulture) : v?.ToString() ?? "null";

        private static string Colour(Color c) =>
            c == Color.white ? "" : string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);

        private static string Materials(Renderer r)
        {
            var values = new List<string>();
            var material = r.sharedMaterial;
            if (material != null) values.AddRange(material.values.ByName().Select(v => $"{v.Key}={Value(v.Value)}"));
            values.AddRange(r.block.ByName().Select(v => $"{v.Key}={Value(v.Value)}"));
            return values.Count == 0 ? "" : " [" + string.Join(", ", values) + "]";
        }
    }
}
