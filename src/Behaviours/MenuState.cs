/*
 * Menu states numbered from 0, so Splash1 is the default value.
 */
namespace Code.Game.Behaviours
{
    public enum MenuState
    {
        Splash1,
        Splash2,
        Titles,
        Instructions,
        Fading
    }
}
