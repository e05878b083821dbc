// The start: `dotnet run --project host [--debug]`, then one command a line (see README.md).
using System;
using System.Linq;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = GameHost.Boot(args.Contains("--debug"));
            string line;
            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                var output = game.Run(line);
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
