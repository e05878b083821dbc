// Stand-in for UnityEngine.Resources over the game's JSON assets (src/Resources), all loaded once at boot
// as Unity holds the assets its scenes use. One file is one asset: {"type": "Full.Type.Name", field: value...}.
// A field that holds another asset names its path ("Data/Characters/Player"); a GameObject or component
// names a prefab that the host builds; art (sprite, clip, font, material...) is a name that becomes a blank
// placeholder, or {"name": ..., "length": ...} where the placeholder needs a value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void Clear() => assets.Clear();

        /// <summary>Loads every JSON asset under the folder: first all instances, then their fields, so that
        /// assets can name each other in any order.</summary>
        public static void LoadAssets(string root, IEnumerable<Assembly> assemblies)
        {
            var types = assemblies.SelectMany(a => a.GetTypes()).GroupBy(t => t.FullName).ToDictionary(g => g.Key, g => g.First());
            var read = new List<(Object asset, JObject json, string path)>();
            foreach (var file in Directory.GetFiles(root, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var path = Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/');
                var json = JObject.Parse(File.ReadAllText(file));
                var typeName = (string)json["type"] ?? throw new InvalidDataException($"{file}: no \"type\"");
                if (!types.TryGetValue(typeName, out var type)) throw new InvalidDataException($"{file}: unknown type {typeName}");
                var asset = (Object)Copier.NewInstance(type);
                asset.name = Path.GetFileName(path);
                assets[path] = asset;
                read.Add((asset, json, path));
            }
            foreach (var (asset, json, path) in read)
            {
                JsonAssets.Populate(asset, json, path);
            }
            foreach (var (asset, _, _) in read)
            {
                LifeCycle.Invoke(asset, "Awake", null);
                LifeCycle.Invoke(asset, "OnEnable", null);
            }
        }

        internal static Object Find(string path) => assets.TryGetValue(path.Trim('/'), out var o) ? o : null;

        public static T Load<T>(string path) where T : Object => Find(path) as T;

        public static Object Load(string path) => Find(path);

        public static Object Load(string path, Type type) => Find(path) is Object o && type.IsInstanceOfType(o) ? o : null;

        /// <summary>
        /// Unlike Unity, a path that names a single asset, or the empty path for all resources,
        /// gives an empty array here, because only assets whose path lies below the folder match.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = path.Trim('/') + "/";
            return assets.Where(kv => kv.Key.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && kv.Value is T)
                .OrderBy(kv => kv.Key, StringComparer.Ordinal)
                .Select(kv => (T)kv.Value).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var all = new List<Object>(assets.Values);
            all.AddRange(Engine.AllArt());
            foreach (var go in Engine.SceneObjects().Concat(Engine.AllPrefabObjects()))
            {
                all.Add(go);
                all.AddRange(go.components);
            }
            return all.Where(o => o is T && !o.destroyed).Cast<T>().Distinct().ToArray();
        }
    }
}

namespace StandIn
{
    using UnityEngine;
    using Object = UnityEngine.Object;

    internal static class JsonAssets
    {
        internal static void Populate(object target, JObject json, string where)
        {
            var fields = Copier.SerializedFields(target.GetType()).ToDictionary(f => f.Name);
            foreach (var prop in json.Properties())
            {
                if (prop.Name == "type" && target is Object) continue;
                if (!fields.TryGetValue(prop.Name, out var f))
                {
                    Debug.LogWarning($"{where}: {target.GetType().Name} has no field {prop.Name}");
                    continue;
                }
                f.SetValue(target, Read(prop.Value, f.FieldType, $"{where}.{prop.Name}"));
            }
            if (!(target is Object) || !target.GetType().Assembly.Equals(typeof(Object).Assembly)) Copier.Normalize(target);
        }

        internal static object Read(JToken token, Type type, string where)
        {
            if (token.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return ReadReference(token, type, where);
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var items = ((JArray)token).Select((t, i) => Read(t, et, $"{where}[{i}]")).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                int i = 0;
                foreach (var t in (JArray)token) list.Add(Read(t, et, $"{where}[{i++}]"));
                return list;
            }
            if (token is JObject obj && !type.IsPrimitive && type != typeof(string))
            {
                var o = Copier.NewInstance(type);
                Populate(o, obj, where);
                return o;
            }
            if (token.Type == JTokenType.String && !type.IsPrimitive && !type.IsEnum && type != typeof(string))
            {
                var ctor = type.GetConstructor(new[] { typeof(string) });
                if (ctor != null) return ctor.Invoke(new object[] { (string)token });
            }
            return token.ToObject(type);
        }

        private static object ReadReference(JToken token, Type type, string where)
        {
            string name = token.Type == JTokenType.String ? (string)token : (string)token["name"];
            var asset = Resources.Find(name);
            if (asset != null && type.IsInstanceOfType(asset)) return asset;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Engine.GetPrefab(name);
                if (prefab == null)
                {
                    Debug.LogWarning($"{where}: no prefab named {name}");
                    return null;
                }
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogWarning($"{where}: no asset at {name}");
                return null;
            }
            var art = Engine.Art(type, name);
            if (token is JObject values)
            {
                foreach (var p in values.Properties().Where(p => p.Name != "name")) SetMember(art, p.Name, p.Value);
            }
            return art;
        }

        private static void SetMember(object target, string name, JToken value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.SetMethod != null) { p.SetValue(target, value.ToObject(p.PropertyType)); return; }
                var f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value.ToObject(f.FieldType)); return; }
            }
            Debug.LogWarning($"{target.GetType().Name} {target} has no value {name}");
        }
    }
}
