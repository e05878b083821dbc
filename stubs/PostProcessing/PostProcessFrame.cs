// Part of the post-processing stand-in: the frame step. Each frame it calls the renderer of each enabled
// effect of each enabled volume with a fresh command buffer, and keeps what they recorded for the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine.Rendering.PostProcessing
{
    internal static class PostProcessFrame
    {
        /// <summary>One effect drawn in a frame: its settings, their parameter values and the commands of its renderer.</summary>
        internal sealed class Effect
        {
            internal PostProcessVolume Volume;
            internal PostProcessEffectSettings Settings;
            internal List<(string Name, object Value)> Parameters;
            internal List<CommandBuffer.Command> Commands;

            internal string Name => Settings.GetType().Name;

            public override string ToString() =>
                Name + ": " + string.Join(", ", Parameters.Select(p => $"{p.Name} {Format(p.Value)}"));
        }

        /// <summary>The effects drawn in the last frame, in the order they were drawn.</summary>
        internal static readonly List<Effect> Last = new List<Effect>();

        internal static readonly PropertySheetFactory Sheets = new PropertySheetFactory();

        private static readonly Dictionary<(PostProcessVolume, PostProcessEffectSettings), PostProcessEffectRenderer> renderers =
            new Dictionary<(PostProcessVolume, PostProcessEffectSettings), PostProcessEffectRenderer>();

        [ModuleInitializer]
        internal static void Init()
        {
            Engine.RenderHooks.Add(Render);
            Engine.ResetHooks.Add(Reset);
        }

        private static void Reset()
        {
            Last.Clear();
            renderers.Clear();
            Sheets.Release();
        }

        private static void Render()
        {
            Last.Clear();
            foreach (var key in renderers.Keys.Where(k => k.Item1 == null || k.Item1.profileRef == null || !k.Item1.profileRef.settings.Contains(k.Item2)).ToArray())
            {
                try { renderers[key].Release(); }
                catch (Exception e) { LifeCycle.Report(e); }
                renderers.Remove(key);
            }

            // Unity's post-processing layer blends the settings of overlapping volumes by weight
            // into one set per effect and runs that set once; this step runs each volume with
            // weight above zero on its own, lowest priority first, so an effect present on two
            // volumes runs twice, and isGlobal is never read.
            var volumes = Object.FindObjectsOfType<PostProcessVolume>().Where(v => v.weight > 0f && v.profileRef != null).OrderBy(v => v.priority);
            foreach (var volume in volumes)
            {
                var effects = volume.profileRef.settings
                    .Where(s => s != null && s.active && s.enabled.value && Attribute(s) != null)
                    .OrderBy(s => Attribute(s).eventType).ToList();
                foreach (var settings in effects)
                {
                    // Unity hands each effect the camera's targets, format and pixel size and
                    // chains effects through temporary targets; here every effect reads and writes
                    // the camera target, at ARGB32 and the screen's size.
                    var context = new PostProcessRenderContext
                    {
                        command = new CommandBuffer(),
                        source = BuiltinRenderTextureType.CameraTarget,
                        destination = BuiltinRenderTextureType.CameraTarget,
                        sourceFormat = RenderTextureFormat.ARGB32,
                        width = Screen.width,
                        height = Screen.height,
                        propertySheets = Sheets
                    };
                    try
                    {
                        RendererFor(volume, settings).Render(context);
                    }
                    catch (Exception e)
                    {
                        LifeCycle.Report(e);
                    }
                    Last.Add(new Effect
                    {
                        Volume = volume,
                        Settings = settings,
                        Parameters = Parameters(settings),
                        Commands = context.command.commands
                    });
                }
            }
        }

        private static PostProcessAttribute Attribute(PostProcessEffectSettings settings) =>
            settings.GetType().GetCustomAttribute<PostProcessAttribute>();

        private static PostProcessEffectRenderer RendererFor(PostProcessVolume volume, PostProcessEffectSettings settings)
        {
            if (!renderers.TryGetValue((volume, settings), out var renderer))
            {
                renderer = (PostProcessEffectRenderer)Activator.CreateInstance(Attribute(settings).renderer, true);
                renderer.SetSettings(settings);
                renderers[(volume, settings)] = renderer;
                renderer.Init();
            }
            return renderer;
        }

        private static List<(string, object)> Parameters(PostProcessEffectSettings settings) =>
            settings.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => typeof(ParameterOverride).IsAssignableFrom(f.FieldType) && f.Name != "enabled")
                .Select(f => (f.Name, ((ParameterOverride)f.GetValue(settings))?.BoxedValue)).ToList();

        /// <summary>A copy of the values of a property block as they stand now.</summary>
        internal static Dictionary<string, object> Values(MaterialPropertyBlock block) => block.values.ByName().ToDictionary(kv => kv.Key, kv => kv.Value);

        internal static string Format(object value) => value switch
        {
            float f => f.ToString("0.####", CultureInfo.InvariantCulture),
            Vector4 v => $"({Format(v.x)}, {Format(v.y)}, {Format(v.z)}, {Format(v.w)})",
            null => "null",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture)
        };
    }
}
