/*
 * Build indices of the scenes: 0 boots the game, 1 is the world shell (the debug build's start when
 * not starting from the menu), 2 the battle and 3 the main menu.
 */
namespace Code.Game
{
    public enum JMGameScene
    {
        Initializer = 1,
        MainMenu = 3
    }

    public enum WorldScenes
    {
        World = 1
    }
}
