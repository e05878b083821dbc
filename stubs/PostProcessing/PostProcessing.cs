// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): effect settings with
// their overridable parameters, effect renderers, the render context with its property sheets, volumes and
// profiles. Nothing is drawn: the stand-in's frame step (PostProcessFrame) calls the renderers, whose
// command buffers record what they would draw.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent
    {
        BeforeTransparent = 0,
        BeforeStack = 1,
        AfterStack = 2
    }

    /// <summary>Names the renderer of an effect settings class, when it runs and its menu entry.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;

        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer;
            this.eventType = eventType;
            this.menuItem = menuItem;
            this.allowInSceneView = allowInSceneView;
        }
    }

    // ---- Parameters ----

    public abstract class ParameterOverride
    {
        public bool overrideState;

        internal abstract object BoxedValue { get; }
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;

        internal override object BoxedValue => value;

        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float> { }

    [Serializable]
    public sealed class IntParameter : ParameterOverride<int> { }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool> { }

    // ---- Settings and renderers ----

    /// <summary>The settings of one effect in a profile; it runs while both <c>active</c> and <c>enabled</c> are on.</summary>
    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;

        public BoolParameter enabled = new BoolParameter { overrideState = true, value = false };
    }

    public abstract class PostProcessEffectRenderer
    {
        public virtual void Init() { }

        public abstract void Render(PostProcessRenderContext context);

        public virtual void Release() { }

        internal abstract void SetSettings(PostProcessEffectSettings settings);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }

        internal override void SetSettings(PostProcessEffectSettings value) => settings = (T)value;
    }

    // ---- Render context ----

    /// <summary>A shader with its own block of property values, kept from frame to frame.</summary>
    public sealed class PropertySheet
    {
        internal readonly Shader shader;

        internal PropertySheet(Shader shader)
        {
            this.shader = shader;
            properties = new MaterialPropertyBlock();
        }

        public MaterialPropertyBlock properties { get; private set; }
    }

    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();

        public PropertySheet Get(Shader shader)
        {
            if (shader == null) throw new ArgumentException("Invalid shader (null)");
            if (!sheets.TryGetValue(shader, out var sheet))
            {
                sheet = new PropertySheet(shader);
                sheets[shader] = sheet;
            }
            return sheet;
        }

        internal void Release() => sheets.Clear();
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public RenderTextureFormat sourceFormat { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public PropertySheetFactory propertySheets { get; internal set; }

        /// <summary>Queues a temporary render target of the screen's size (or the given one) under a shader property id.</summary>
        public void GetScreenSpaceTemporaryRT(CommandBuffer cmd, int nameID, int depthBufferBits, RenderTextureFormat colorFormat,
            RenderTextureReadWrite readWrite, FilterMode filter, int widthOverride, int heightOverride)
        {
            cmd.GetTemporaryRT(nameID, widthOverride > 0 ? widthOverride : width, heightOverride > 0 ? heightOverride : height,
                depthBufferBits, filter, colorFormat, readWrite);
        }

        /// <summary>A render texture of the screen's size (or the given one), created at once.</summary>
        public RenderTexture GetScreenSpaceTemporaryRT(int depthBufferBits, RenderTextureFormat colorFormat, RenderTextureReadWrite readWrite,
            int widthOverride = 0, int heightOverride = 0)
        {
            var rt = new RenderTexture(widthOverride > 0 ? widthOverride : width, heightOverride > 0 ? heightOverride : height,
                depthBufferBits, colorFormat, readWrite);
            rt.Create();
            return rt;
        }
    }

    public static class RuntimeUtilities
    {
        /// <summary>The sheet of the plain copy shader.</summary>
        public static PropertySheet copySheet => PostProcessFrame.Sheets.Get(Shader.Find("Hidden/PostProcessing/Copy"));

        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            PropertySheet propertySheet, int pass)
        {
            cmd.Blit(source, destination, propertySheet, pass);
        }
    }

    // ---- Volumes and profiles ----

    /// <summary>A list of effect settings.</summary>
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            var setting = CreateInstance<T>();
            setting.name = typeof(T).Name;
            setting.enabled.value = true;
            settings.Add(setting);
            return setting;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (var setting in settings)
            {
                if (setting is T found)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    /// <summary>Puts a profile's effects in force, scaled by its weight. Reading <c>profile</c> gives the volume its
    /// own copy of the shared profile, made on first access; changes to it leave the asset alone.</summary>
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float weight = 1f;
        public float priority;

        [NonSerialized]
        private PostProcessProfile instanceProfile;

        public PostProcessProfile profile
        {
            get
            {
                if (instanceProfile == null)
                {
                    instanceProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        instanceProfile.name = sharedProfile.name;
                        foreach (var setting in sharedProfile.settings) instanceProfile.settings.Add(setting != null ? Instantiate(setting) : null);
                    }
                }
                return instanceProfile;
            }
            set => instanceProfile = value;
        }

        /// <summary>The profile that is in force: the volume's own copy once made, else the shared one.</summary>
        internal PostProcessProfile profileRef => instanceProfile != null ? instanceProfile : sharedProfile;
    }
}
