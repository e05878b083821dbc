// Part of the stand-in engine: Unity's serialisation rules, used where Unity serialises. Instantiate
// copies a GameObject hierarchy (references inside the copy point at the copies) or a ScriptableObject
// (references to other assets stay shared); a scene's components get their inspector lists and classes
// filled as serialisation leaves them; the JSON assets fill their fields by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Copier
    {
        /// <summary>
        /// Unity's serialiser stops nesting inline classes at a depth of 10; this copier stops at
        /// 7.
        /// </summary>
        private const int MaxDepth = 7;

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        private static bool IsStandIn(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>The fields Unity would serialise. A stand-in's own types keep all their state but what
        /// is marked [NonSerialized]; the engine's bookkeeping in Object, Component and MonoBehaviour stays.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                        || t == typeof(ScriptableObject) || t == typeof(Transform)) break;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        bool serialized = IsStandIn(t)
                            ? true
                            : (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);
                        if (serialized) list.Add(f);
                    }
                }
                var result = list.ToArray();
                fieldCache[type] = result;
                return result;
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            // Unity does not serialise a list or array whose elements are themselves lists or
            // arrays; here such nesting passes as long as the innermost element type serialises.
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || t == typeof(object)) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            // A constructor whose parameters are all optional serves as the default one.
            var ctor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(c => c.GetParameters().All(p => p.IsOptional)).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            return ctor != null ? ctor.Invoke(ctor.GetParameters().Select(p => p.DefaultValue).ToArray()) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at, bool worldSpace)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, at, worldSpace);
                case Component c:
                    var copy = CloneGameObject(c.gameObject, parent, at, worldSpace);
                    var index = Array.IndexOf(c.gameObject.components.ToArray(), c);
                    return copy.components[index];
                default:
                    var clone = (Object)NewInstance(original.GetType());
                    var map = new Dictionary<Object, Object>();
                    CopyFields(original, clone, map, 0);
                    clone.name = original.name + "(Clone)";
                    return clone;
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, (Vector3 pos, Quaternion rot)? at, bool worldSpace)
        {
            GameObject result = null;
            Engine.Deferred(() =>
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<(Component from, Component to)>();
                result = CloneTree(original, map, pairs);
                result.name = original.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
                if (parent != null) result.transform.SetParent(parent, false);
                if (at.HasValue)
                {
                    result.transform.position = at.Value.pos;
                    result.transform.rotation = at.Value.rot;
                }
                else if (parent != null && worldSpace)
                {
                    result.transform.position = original.transform.position;
                    result.transform.rotation = original.transform.rotation;
                }
                foreach (var (_, to) in pairs) Engine.ComponentAdded(to);
            });
            return result;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform)
            {
                tag = original.tag,
                layer = original.layer
            };
            copy.activeSelfValue = original.activeSelfValue;
            map[original] = copy;
            copy.transform.CopyFrom(original.transform);
            if (original.transform is RectTransform ort && copy.transform is RectTransform crt)
            {
                crt.anchorMin = ort.anchorMin;
                crt.anchorMax = ort.anchorMax;
                crt.pivot = ort.pivot;
                crt.sizeDelta = ort.sizeDelta;
            }
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)NewInstance(c.GetType());
                cc.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabledValue;
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var child in original.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth + 1, !IsStandIn(f.DeclaringType)));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, bool unityRules)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : value;
            }
            if (typeof(Object).IsAssignableFrom(type)) return value;
            if (type == typeof(string)) return unityRules ? value ?? "" : value;
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsArray)
            {
                if (value == null) return unityRules ? Array.CreateInstance(type.GetElementType(), 0) : null;
                var src = (Array)value;
                var arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), type.GetElementType(), map, depth, unityRules), i);
                return arr;
            }
            if (IsList(type))
            {
                if (value == null) return unityRules ? Activator.CreateInstance(type) : null;
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)value) list.Add(CopyValue(e, et, map, depth, unityRules));
                return list;
            }
            if (value == null)
            {
                return unityRules && depth <= MaxDepth && IsSerializableType(type) ? NewDefault(type, depth) : null;
            }
            var actual = value.GetType();
            if (!actual.IsDefined(typeof(SerializableAttribute), false) && !actual.IsValueType) return value;
            if (depth > MaxDepth) return null;
            // The copy keeps the value's runtime type; Unity's plain serialiser, without
            // [SerializeReference], rebuilds the value as the field's declared type and drops
            // subclass fields.
            var copy = NewInstance(actual);
            CopyFields(value, copy, map, depth);
            return copy;
        }

        private static object NewDefault(Type type, int depth)
        {
            var o = NewInstance(type);
            NormalizeObject(o, depth + 1);
            return o;
        }

        /// <summary>Fills null inspector lists, arrays, strings and serialisable classes of a game script as
        /// Unity's serialisation would leave them.</summary>
        internal static void Normalize(object target) => NormalizeObject(target, 0);

        private static void NormalizeObject(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (IsStandIn(f.DeclaringType)) continue;
                var v = f.GetValue(target);
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                if (v == null)
                {
                    if (t == typeof(string)) f.SetValue(target, "");
                    else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                    else if (depth < MaxDepth) f.SetValue(target, NewDefault(t, depth));
                }
                else if (!t.IsValueType && t != typeof(string) && !(v is IEnumerable) && v.GetType().IsDefined(typeof(SerializableAttribute), false))
                {
                    NormalizeObject(v, depth + 1);
                }
            }
        }
    }
}
