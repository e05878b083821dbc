// The stand-in engine's core, the part of Unity's player that runs the scripts: it keeps the live objects,
// calls the MonoBehaviour messages in Unity's order, runs one frame of fixed game time at a time, loads
// scenes from the builders that the host registers, and builds prefabs and art placeholders on demand.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>
        /// The frame length is fixed at 1/60 s. In Unity a frame lasts as long as the real update
        /// and rendering take, so deltaTime varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>Debug.isDebugBuild: the host started with --debug.</summary>
        public static bool DebugBuild;

        /// <summary>The keys that the host holds down during the next frame.</summary>
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();

        /// <summary>Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions thrown by scripts during messages and coroutines, logged as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        // Other parts of the stand-in hook into the frame here (registered from their module initialisers).
        public static readonly List<Action> InputHooks = new List<Action>();
        public static readonly List<Action> PhysicsHooks = new List<Action>();
        public static readonly List<Action> TweenHooks = new List<Action>();
        public static readonly List<Action> RenderHooks = new List<Action>();
        public static readonly List<Action> ResetHooks = new List<Action>();

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<(Object obj, float time)> timedDestroy = new List<(Object, float)>();
        private static int deferDepth;
        private static int prefabDepth;

        // ---- Scenes ----

        private sealed class SceneEntry
        {
            public int BuildIndex;
            public string Name;
            public Action Build;
        }

        private sealed class LoadRequest
        {
            public SceneEntry Scene;
            public AsyncOperation Operation;
            public int DueFrame;
        }

        private static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        private static readonly List<LoadRequest> loads = new List<LoadRequest>();
        private static readonly Dictionary<int, SceneEntry> loadedScenes = new Dictionary<int, SceneEntry>();
        private static int nextSceneHandle = 1;
        private static int buildingScene;
        internal static int ActiveSceneHandle;

        // ---- Prefabs and art ----

        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), Object> art = new Dictionary<(Type, string), Object>();

        /// <summary>Clears every object, scene, prefab, asset and timer: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            foreach (var p in prefabs.Values) p.destroyed = true;
            roots.Clear();
            behaviours.Clear();
            pending.Clear();
            toDestroy.Clear();
            timedDestroy.Clear();
            scenes.Clear();
            loads.Clear();
            loadedScenes.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            art.Clear();
            HeldKeys.Clear();
            Errors.Clear();
            deferDepth = prefabDepth = 0;
            buildingScene = ActiveSceneHandle = 0;
            QuitRequested = false;
            Coroutines.Clear();
            Time.Reset();
            Resources.Clear();
            foreach (var hook in ResetHooks) hook();
        }

        // ---- Registration by the host ----

        public static void RegisterScene(int buildIndex, string name, Action build) =>
            scenes.Add(new SceneEntry { BuildIndex = buildIndex, Name = name, Build = build });

        public static void RegisterPrefab(string name, Func<GameObject> build) => prefabBuilders[name] = build;

        /// <summary>The prefab of that name, built on first use, outside every scene.</summary>
        public static GameObject GetPrefab(string name)
        {
            if (prefabs.TryGetValue(name, out var p)) return p;
            if (!prefabBuilders.TryGetValue(name, out var build)) return null;
            prefabDepth++;
            try { p = build(); }
            finally { prefabDepth--; }
            p.name = name;
            prefabs[name] = p;
            return p;
        }

        /// <summary>A blank placeholder for a piece of art (sprite, clip, font, material...) known by name.</summary>
        public static T Art<T>(string name) where T : Object => (T)Art(typeof(T), name);

        public static Object Art(Type type, string name)
        {
            if (name == null) return null;
            if (art.TryGetValue((type, name), out var o)) return o;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            art[(type, name)] = o;
            return o;
        }

        internal static IEnumerable<Object> AllArt() => art.Values;

        internal static IEnumerable<GameObject> AllPrefabObjects() => prefabs.Values.SelectMany(p => p.Walk(true));

        // ---- Running ----

        /// <summary>Runs one frame of 1/60 s of game time.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.NewFrame(HeldKeys);
            foreach (var hook in InputHooks) hook();

            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (LifeCycle.Invoke(mb, "Start", null) is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
                {
                    mb.StartCoroutine(routine);
                }
            }

            foreach (var hook in PhysicsHooks) hook();

            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled) LifeCycle.Invoke(mb, "Update", null);
            }

            Coroutines.Run(Coroutines.Phase.AfterUpdate);
            foreach (var hook in TweenHooks) hook();

            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled) LifeCycle.Invoke(mb, "LateUpdate", null);
            }

            foreach (var hook in RenderHooks) hook();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            // Destroy requests are carried out only at this point, after LateUpdate, the render
            // hooks and the end-of-frame coroutines. Unity carries them out once the update loop
            // ends but before rendering, so it destroys them ahead of the WaitForEndOfFrame
            // coroutines.
            ProcessDestroys();
            ProcessLoads();
        }

        // ---- Objects ----

        internal static void RegisterGameObject(GameObject go)
        {
            if (prefabDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            go.sceneHandle = buildingScene != 0 ? buildingScene : ActiveSceneHandle;
            roots.Add(go);
        }

        /// <summary>The root objects of the loaded scenes, in order.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>Every live object of the loaded scenes, active or not, in hierarchy order.</summary>
        public static IEnumerable<GameObject> SceneObjects() => roots.ToArray().SelectMany(r => r.Walk(true));

        internal static int RootIndex(GameObject go) => roots.IndexOf(go);

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!roots.Remove(go)) return;
            roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset || c is not MonoBehaviour mb) return;
            behaviours.Add(mb);
            if (deferDepth > 0) pending.Add(mb);
            else if (mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset) return;
            bool isRoot = go.transform.parent == null;
            if (isRoot && !roots.Contains(go) && !go.destroyed) roots.Add(go);
            if (!isRoot) roots.Remove(go);
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) Activated(go);
            else if (!isActive && wasActive) Deactivated(go);
        }

        internal static void Activated(GameObject go)
        {
            foreach (var g in go.Walk(false).ToArray())
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c is not MonoBehaviour mb || mb.destroyed) continue;
                    if (deferDepth > 0) pending.Add(mb);
                    else AwakeAndEnable(mb);
                }
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var g in go.Walk(true).ToArray())
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c is not MonoBehaviour mb) continue;
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        LifeCycle.Invoke(mb, "OnDisable", null);
                    }
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour mb || b.gameObject == null || !b.gameObject.activeInHierarchy || b.destroyed) return;
            if (mb.enabledValue)
            {
                if (deferDepth > 0) pending.Add(mb);
                else AwakeAndEnable(mb);
            }
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                LifeCycle.Invoke(mb, "OnDisable", null);
            }
        }

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                LifeCycle.Invoke(mb, "Awake", null);
            }
            if (mb.enabledValue && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                LifeCycle.Invoke(mb, "OnEnable", null);
            }
        }

        /// <summary>Runs code that creates objects with Awake and OnEnable held back until it ends, as a scene
        /// or a copy comes in whole; the components' inspector lists and classes are then filled as Unity's
        /// serialisation leaves them (empty, never null).</summary>
        public static void Deferred(Action create)
        {
            deferDepth++;
            try { create(); }
            finally { deferDepth--; }
            if (deferDepth == 0) FlushPending();
        }

        private static void FlushPending()
        {
            while (pending.Count > 0)
            {
                var batch = pending.ToArray();
                pending.Clear();
                foreach (var mb in batch) Copier.Normalize(mb);
                foreach (var mb in batch) AwakeAndEnable(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0) timedDestroy.Add((obj, Time.time + t));
            else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            foreach (var entry in timedDestroy.ToArray())
            {
                if (entry.time > Time.time) continue;
                timedDestroy.Remove(entry);
                if (!toDestroy.Contains(entry.obj)) toDestroy.Add(entry.obj);
            }
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.Walk(true).ToArray();
                    foreach (var g in all)
                    {
                        foreach (var c in g.components.ToArray())
                        {
                            if (c is MonoBehaviour mb && mb.enableCalled)
                            {
                                mb.enableCalled = false;
                                LifeCycle.Invoke(mb, "OnDisable", null);
                            }
                        }
                    }
                    foreach (var g in all)
                    {
                        foreach (var c in g.components.ToArray()) DestroyComponent(c, false);
                        g.destroyed = true;
                    }
                    var parent = go.transform.parent;
                    if (parent != null && !parent.destroyed) parent.children.Remove(go.transform);
                    roots.Remove(go);
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component comp:
                    DestroyComponent(comp, true);
                    comp.gameObject?.components.Remove(comp);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c, bool disable)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (disable && mb.enableCalled)
                {
                    mb.enableCalled = false;
                    LifeCycle.Invoke(mb, "OnDisable", null);
                }
                mb.StopAllCoroutines();
                if (mb.awoken) LifeCycle.Invoke(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                pending.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- Scene loading ----

        private static SceneEntry FindScene(int buildIndex) =>
            scenes.FirstOrDefault(s => s.BuildIndex == buildIndex) ?? throw new ArgumentException($"Scene with build index {buildIndex} is not in the build list.");

        /// <summary>
        /// In this stub, a scene that is not registered throws ArgumentException, whether it is
        /// asked for by build index or by name. Unity instead logs an error and loads nothing.
        /// </summary>
        private static SceneEntry FindScene(string name) =>
            scenes.FirstOrDefault(s => s.Name == name) ?? throw new ArgumentException($"Scene '{name}' is not in the build list.");

        internal static AsyncOperation RequestLoad(int buildIndex, bool async) => RequestLoad(FindScene(buildIndex), async);

        internal static AsyncOperation RequestLoad(string name, bool async) => RequestLoad(FindScene(name), async);

        private static AsyncOperation RequestLoad(SceneEntry scene, bool async)
        {
            var op = new AsyncOperation();
            loads.Add(new LoadRequest { Scene = scene, Operation = op, DueFrame = Time.frameCount + (async ? 1 : 0) });
            return op;
        }

        private static void ProcessLoads()
        {
            while (true)
            {
                var due = loads.FirstOrDefault(l => l.DueFrame <= Time.frameCount);
                if (due == null) return;
                loads.Remove(due);
                LoadNow(due.Scene);
                due.Operation.Complete();
            }
        }

        /// <summary>Loads a scene at once: the objects of the old scene go (all but the DontDestroyOnLoad ones),
        /// then the scene's builder makes the new one.</summary>
        public static void LoadSceneNow(int buildIndex) => LoadNow(FindScene(buildIndex));

        private static void LoadNow(SceneEntry scene)
        {
            foreach (var root in roots.ToArray())
            {
                if (!root.dontDestroyOnLoad && !root.destroyed) DestroyNow(root);
            }
            loadedScenes.Clear();
            int handle = nextSceneHandle++;
            loadedScenes[handle] = scene;
            ActiveSceneHandle = handle;
            buildingScene = handle;
            try { Deferred(scene.Build); }
            finally { buildingScene = 0; }
        }

        internal static int SceneBuildIndex(int handle) => loadedScenes.TryGetValue(handle, out var s) ? s.BuildIndex : -1;

        internal static string SceneName(int handle) => loadedScenes.TryGetValue(handle, out var s) ? s.Name : "DontDestroyOnLoad";

    }
}
