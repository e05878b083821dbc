// Starts the game through the host's own builders, on a fresh save folder, and drives it as a player would.
using System;
using System.IO;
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
    }
}
