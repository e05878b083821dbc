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
            Assert.DoesNotContain("Continue", screen);
        }
    }
}
