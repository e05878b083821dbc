// Stand-in for UnityEngine.Material, MaterialPropertyBlock and Shader: no shading, only the values the
// scripts set, kept by property id so that the host can print them by name. A value never set reads as
// the stand-in shaders' defaults: white for a colour, 0 for a float, zero for a vector, no texture.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly List<string> names = new List<string>();

        internal Shader() { }

        /// <summary>A shader known by name: the placeholder of that name.</summary>
        public static Shader Find(string name) => Engine.Art<Shader>(name);

        /// <summary>A stable id per property name for the whole run, as Unity gives.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (ids.TryGetValue(name, out var id)) return id;
                id = names.Count;
                names.Add(name);
                ids[name] = id;
                return id;
            }
        }

        /// <summary>The property name of an id from PropertyToID.</summary>
        internal static string PropertyName(int id)
        {
            lock (ids) return id >= 0 && id < names.Count ? names[id] : id.ToString();
        }

        // Nothing is compiled ahead here: there is no GPU.
        public static void WarmupAllShaders() { }
    }

    /// <summary>The values set on a material or a property block, by property id.</summary>
    internal sealed class PropertyValues
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal void Set(string name, object value) => values[Shader.PropertyToID(name)] = value;

        internal T Get<T>(string name, T unset) =>
            values.TryGetValue(Shader.PropertyToID(name), out var v) && v is T t ? t : unset;

        internal void Clear() => values.Clear();

        internal void CopyFrom(PropertyValues other)
        {
            values.Clear();
            foreach (var kv in other.values) values[kv.Key] = kv.Value;
        }

        /// <summary>Name and value of each property set, ordered by name.</summary>
        internal IEnumerable<KeyValuePair<string, object>> ByName() =>
            values.Select(kv => new KeyValuePair<string, object>(Shader.PropertyName(kv.Key), kv.Value))
                .OrderBy(kv => kv.Key, StringComparer.Ordinal);
    }

    public class Material : Object
    {
        internal readonly PropertyValues values = new PropertyValues();

        internal Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            values.CopyFrom(source.values);
        }

        public Shader shader { get; set; }

        // The queue of a shader without a Queue tag (Geometry).
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => values.Get<Texture>("_MainTex", null);
            set => values.Set("_MainTex", value);
        }

        public void SetFloat(string name, float value) => values.Set(name, value);

        public float GetFloat(string name) => values.Get(name, 0f);

        // Unity keeps integers as floats.
        public void SetInt(string name, int value) => values.Set(name, (float)value);

        public void SetColor(string name, Color value) => values.Set(name, value);

        public Color GetColor(string name) => values.Get(name, Color.white);
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyValues values = new PropertyValues();

        public void SetFloat(string name, float value) => values.Set(name, value);

        public void SetColor(string name, Color value) => values.Set(name, value);

        public void SetVector(string name, Vector4 value) => values.Set(name, value);

        public void SetTexture(string name, Texture value) => values.Set(name, value);
    }
}
