/*
 * Checks the start of a game: the title screen after its intro, and an input icon set up when the
 * input controller arrives in the same step.
 */
using Code.Game;
using Code.Game.Input;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsOnTheTitleScreenWithTheVersion()
        {
            var game = Play.Start();
            Assert.Contains("audio: menu", game.Run("screen"));
            var screen = game.Do("wait 7", "screen");
            Assert.Contains("scene: MainMenu (3)", screen);
            Assert.Contains("text: v0.0.26", screen);
            Assert.Contains("selected: NewGame", screen);
            // The fresh save folder holds no save, so Continue is not offered.
            Assert.DoesNotContain("Continue", screen);
        }

        [Fact]
        public void AnIconInTheInputControllersOwnSceneShowsItsKeyAsItWakes()
        {
            Play.Start();
            var icons = InputController.Instance.InputIconSets;
            // The icon set is detached first so that destroying the controller's object does not
            // destroy it, leaving it for the new controller.
            icons[0].transform.SetParent(null);
            Object.DestroyImmediate(InputController.Instance.gameObject);
            Image image = null;
            Engine.Deferred(() => // a scene with both, as it comes in whole
            {
                new GameObject("InputController").AddComponent<InputController>().InputIconSets = icons;
                image = new GameObject("Icon").AddComponent<Image>();
                image.gameObject.AddComponent<ReplaceInputSprite>().InputKeyType = InputKeyType.Cancel;
            });
            // The icon waking with the new controller must take the cancel key's sprite without
            // any engine errors.
            Assert.Empty(Engine.Errors);
            Assert.Equal("key_f", image.sprite.name);
        }
    }
}
