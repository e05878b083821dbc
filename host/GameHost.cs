// Does Unity's part for the game: loads the JSON assets, registers the scene builders of the build list
// and the maps, builds scene 0 and runs the frames; turns commands into key presses and prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Sirenix.OdinInspector;
using StandIn;
using UnityEngine;

namespace Host
{
    public sealed class GameHost
    {
        public bool Quit => Engine.QuitRequested;

        private KeyCode[] held = new KeyCode[0];

        private GameHost() { }

        /// <summary>Starts the game from scene 0, as the player does, on a fresh engine.</summary>
        public static GameHost Boot(bool debug = false)
        {
            Engine.Reset();
            Engine.DebugBuild = debug;
            Scenes.Register();
            Resources.LoadAssets(ResourcesFolder(), new[] { typeof(Code.Game.GameController).Assembly });
            Engine.LoadSceneNow(0);
            var host = new GameHost();
            // Scene 0 hands on to the first scene at the end of its first frame; that scene then starts.
            for (int i = 0; i < 60 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0; i++) host.Frames(1);
            host.Frames(1);
            return host;
        }

        /// <summary>src/Resources, found from the working folder or from the program's folder upwards.</summary>
        public static string ResourcesFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            throw new DirectoryNotFoundException("src/Resources not found");
        }

        /// <summary>Runs one console command and returns what it prints.</summary>
        public string Run(string line)
        {
            var parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            if (parts[0] != "screen") LetGo();
            switch (parts[0])
            {
                case "quit":
                    Engine.QuitRequested = true;
                    return "";
                case "screen":
                    return Screen.Print();
                case "wait":
                    Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    return "";
                case "hold": // the keys stay held through a following `screen`, and are let go at the next other command
                    held = parts[1].Split('+').Select(Key).ToArray();
                    Engine.HeldKeys.UnionWith(held);
                    Frames(int.Parse(parts[2], CultureInfo.InvariantCulture));
                    return "";
                case "button":
                    return Button(parts[1], parts[2]);
                case "window": // the player resizes the game's window
                    (UnityEngine.Screen.width, UnityEngine.Screen.height) = (int.Parse(parts[1], CultureInfo.InvariantCulture), int.Parse(parts[2], CultureInfo.InvariantCulture));
                    return "";
                default:
                    Press(Key(parts[0]));
                    return "";
            }
        }

        // A KeyCode name; a lone digit is the digit row's key, as a player types it.
        private static KeyCode Key(string name) =>
            name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0')
            : !char.IsDigit(name[0]) && Enum.TryParse<KeyCode>(name, true, out var key) ? key
            : throw new ArgumentException($"unknown key {name}");

        /// <summary>Presses the key for one frame and lets it go on the next.</summary>
        public void Press(KeyCode key) => Hold(key, 1);

        public void Hold(KeyCode key, int frames) => Hold(new[] { key }, frames);

        /// <summary>Holds the keys together for that many frames, then lets them go for one.</summary>
        public void Hold(KeyCode[] keys, int frames)
        {
            Engine.HeldKeys.UnionWith(keys);
            Frames(frames);
            Engine.HeldKeys.ExceptWith(keys);
            Frames(1);
        }

        // Lets go of the keys that `hold` left held, for one frame.
        private void LetGo()
        {
            if (held.Length == 0) return;
            Engine.HeldKeys.ExceptWith(held);
            held = new KeyCode[0];
            Frames(1);
        }

        public void Wait(float seconds) => Frames((int)Math.Round(seconds / Engine.FrameTime));

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Quit; i++) Engine.Frame();
        }

        /// <summary>Presses an inspector button (an Odin [Button] method) on the named object of the open scenes; of
        /// objects of one name (the pause menu's bars and the battle's), the first that has the button.</summary>
        public string Button(string objectName, string method)
        {
            var named = Engine.SceneObjects().Where(g => g.name == objectName).ToList();
            if (named.Count == 0) return $"no object {objectName}";
            foreach (var c in named.SelectMany(g => g.GetComponents<Component>()))
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null || !m.IsDefined(typeof(ButtonAttribute), true)) continue;
                m.Invoke(c, null);
                return "";
            }
            return $"no button {method} on {objectName}";
        }
    }
}
