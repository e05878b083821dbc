// The build list (read off the indices in the code) and its scene builders. Each builder makes in code
// what the scene file holds: the objects, their components and the values an inspector would hold.
using StandIn;

namespace Host
{
    internal static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene(0, "Boot", BootScene.Create);
            Engine.RegisterScene(3, "MainMenu", MenuScene.Create);
        }
    }
}
