// Starts the game through the host's own builders, on a fresh save folder, and drives it as a player would.
using System;
using System.IO;
using System.Linq;
using Host;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    internal static class Play
    {
        public static GameHost Start(bool debug = false, string saveFolder = null)
        {
            saveFolder ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveFolder);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", saveFolder);
            return GameHost.Boot(debug);
        }

        public static string Do(this GameHost game, params string[] commands)
        {
            string output = "";
            foreach (var c in commands) output = game.Run(c);
            return output;
        }

        /// <summary>Runs the game until the screen shows one of the texts, as a player waits for it.</summary>
        public static string Until(this GameHost game, params string[] texts)
        {
            for (int i = 0; i < 600; i++)
            {
                var screen = game.Run("screen");
                if (texts.Any(screen.Contains)) return screen;
                game.Run("wait 0.1");
            }
            Xunit.Assert.Fail($"never saw {texts[0]}: {game.Run("screen")}");
            return null;
        }

        /// <summary>Runs the game a frame at a time until the condition holds (at most 20 seconds).</summary>
        public static void Await(this GameHost game, Func<bool> done)
        {
            for (int i = 0; i < 1200 && !done(); i++) game.Frames(1);
            Xunit.Assert.True(done(), game.Run("screen") + string.Join("\n", StandIn.Engine.Errors));
        }
    }
}
