// Stand-in for UnityEngine.Application, Screen and Cursor: a player build (not the editor) in a 1280x720
// window that the host can resize as a player does; Quit asks the host to stop; saves go to GAME_DATA_PATH,
// else save/ under the working folder.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : path;
            }
        }

        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks.Add(() => (width, height) = (1280, 720));
        public static bool fullScreen => false;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
