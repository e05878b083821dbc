/*
 * Starts the game from the splash and checks the title menu, kiosk mode, localized texts, audio
 * fading and sound playback. StartWithAutoSave gives each test its own temporary save folder with
 * an autosave in it, so Continue is offered. Mixer reads the master mixer's exposed values, and
 * -80 is the level the tests expect once sound has faded out. The audio test calls AudioController
 * directly and reads the "audio:" lines of the screen dump.
 */
using System;
using System.IO;
using Code.Game;
using Code.Game.Character;
using Code.Game.Session;
using Code.Game.SaveSystem;
using Code.Game.SaveSystem.SaveBackends;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Writes an empty SaveFile under the production autosave name. That is enough for the
        /// title screen to count a save as present.
        /// </summary>
        private static void AutoSave() => new DesktopBackend().Save(new SaveFile(), SaveSystem.AUTOSAVE_FILENAME_PRODUCTION);

        /// <summary>Starts the game with an autosave already on disk.</summary>
        private static GameHost StartWithAutoSave()
        {
            // A new GUID for each call keeps saves from different tests apart. The environment
            // variable is set before AutoSave runs, and the same folder is passed to Play.Start.
            var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
            AutoSave();
            return Play.Start(saveFolder: folder);
        }

        private static float Mixer(string name)
        {
            // GetFloat's success result is ignored, so the caller gets whatever value it leaves in
            // the out parameter.
            AudioController.Instance.MasterMixer.GetFloat(name, out var value);
            return value;
        }

        [Fact]
        public void TheTitlesSelectContinueArrowsMoveTheSplashComesBackAndEscapeQuits()
        {
            var game = StartWithAutoSave();
            Assert.Contains("text: A game by its makers", game.Run("screen"));
            // With an autosave present, the cursor opens on Continue rather than NewGame.
            Assert.Contains("selected: Continue", game.Do("Return", "wait 2.5", "screen"));
            Assert.Contains("selected: NewGame", game.Do("UpArrow", "screen"));
            Assert.Contains("selected: Continue", game.Do("DownArrow", "screen"));
            // After 93 idle seconds on the menu, the title goes back to the splash with the menu
            // music. Seven more seconds bring the menu back.
            var splash = game.Do("wait 93", "screen");
            Assert.Contains("text: A game by its makers", splash);
            Assert.Contains("audio: menu", splash);
            Assert.Contains("text: Continue", game.Do("wait 7", "screen"));
            game.Run("Escape");
            // Escape on the title menu sets the host's Quit flag instead of opening anything.
            Assert.True(game.Quit);
        }

        [Fact]
        public void KioskModeHidesContinueAndGoesBackToTheMenuAfterTenIdleMinutes()
        {
            var game = Play.Start();
            GameController.Instance.GameSettings.KioskMode = true;
            AutoSave();
            // After 599 idle seconds in the game, the player is not yet sent back. Two more
            // seconds pass the ten minute mark, and the following seven let the menu appear.
            game.Do("Return", "wait 2", "Return", "wait 1", "Return", "wait 599");
            Assert.DoesNotContain("MainMenu", game.Run("screen"));
            var menu = game.Do("wait 2", "wait 7", "screen");
            Assert.Contains("scene: MainMenu (3)", menu);
            Assert.Contains("selected: NewGame", menu);
            Assert.DoesNotContain("Continue", menu);
        }

        [Fact]
        public void MenuTextsComeFromTheGbDatabase()
        {
            var game = StartWithAutoSave();
            Assert.Contains("text: A game by its makers", game.Run("screen"));
            // UpArrow moves from Continue to NewGame. Confirming it brings up the overwrite
            // prompt, because an autosave exists.
            var confirm = game.Do("Return", "wait 2.5", "UpArrow", "Return", "wait 0.1", "screen");
            Assert.Contains("text: Start a new game? Your autosave will be overwritten.", confirm);
            Assert.Contains("text: Yes", confirm);
            Assert.Contains("text: No", confirm);
        }

        [Fact]
        public void PlayerNameTemplatesTakeThePlayersName()
        {
            Play.Start();
            var session = ScriptableObject.CreateInstance<SessionData>();
            // The session is built by hand, so the only input the template replacement has is this
            // name.
            session.PlayerCharacterSheet = ScriptableObject.CreateInstance<PlayerCharacter>();
            session.PlayerCharacterSheet.Name = "Kay";
            SessionManager.Instance.SessionData = session;
            // Every [player_name] in the string is replaced.
            Assert.Equal("Kay, Kay!", LocalisationManager.Instance.ReplacePlayerNameTemplates("Protagonist, [player_name]!"));
        }

        [Fact]
        public void TheInstructionsShowTheKeyboardIcons()
        {
            var screen = Play.Start().Do("Return", "wait 2.5", "Return", "wait 1", "screen");
            Assert.Contains("text: Arrows move. <key_d> acts, <key_f> backs out, <key_e> sneaks, <key_r> opens the menu.", screen);
            Assert.Contains("text: <key_d> Start   <key_f> Back", screen);
            Assert.Contains("image: key_up", screen);
            Assert.Contains("image: key_right", screen);
        }

        [Fact]
        public void StartingTheGameFadesOutTheMenuMusicAndTheEnvironmentSound()
        {
            var game = Play.Start();
            // On the title screen the music channel is at 0. After the game starts, it and both
            // environment channels have been faded to -80.
            Assert.Equal(0f, Mixer("MusicVolume"));
            var screen = game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 0.5", "screen");
            Assert.DoesNotContain("audio: menu", screen);
            Assert.Equal(-80f, Mixer("MusicVolume"));
            Assert.Equal(-80f, Mixer(AudioController.EnvironmentFX));
            Assert.Equal(-80f, Mixer(AudioController.GlobalEnvironmentFX));
        }

        [Fact]
        public void SkippingTheSplashWhileItFadesInPlaysTheConfirmSoundAndFadesToBlack()
        {
            var game = Play.Start();
            // Return half a second into the splash is taken as a skip, plays the confirm sound and
            // starts a fade.
            Assert.Contains("audio: sfx_confirm", game.Do("wait 0.5", "Return", "screen"));
            // The overlay is black with a partial alpha 0.7 seconds later, so the fade is still
            // running.
            Assert.Contains("image: [Overlay] (0, 0, 0, 0.", game.Do("wait 0.7", "screen"));
        }

        [Fact]
        public void GuiSoundsKeepTheirPriorityAndSfxFindASource()
        {
            var game = Play.Start();
            var audio = AudioController.Instance;
            audio.PlayGuiSfx(GuiSFX.ReceiveItem);
            // A second GUI sound at normal priority does not replace the one already playing.
            audio.PlayGuiSfx(GuiSFX.Error);
            var screen = game.Run("screen");
            Assert.Contains("audio: sfx_receive_item", screen);
            Assert.DoesNotContain("audio: sfx_error", screen);
            // At high priority the new sound does replace the current one.
            audio.PlayGuiSfx(GuiSFX.Levelup, GuiSFXPriority.High);
            screen = game.Run("screen");
            Assert.Contains("audio: sfx_levelup", screen);
            Assert.DoesNotContain("audio: sfx_receive_item", screen);

            var pool = audio.SFXPool;
            // Passing a source makes BattleStart play on pool[0]. Without a source, ReceiveItem
            // goes to another pool source that is playing.
            audio.PlaySfx(audio.BattleStart, pool[0]);
            audio.PlaySfx(audio.ReceiveItem);
            Assert.Same(audio.BattleStart, pool[0].clip);
            Assert.Contains(pool, s => s != pool[0] && s.isPlaying && s.clip == audio.ReceiveItem);
            // After this call with null and 0, Levelup is the clip on pool[0], and that source is
            // playing 0.2 seconds later.
            audio.PlaySfx(audio.Levelup, null, 0);
            game.Run("wait 0.2");
            Assert.True(pool[0].isPlaying);
            Assert.Same(audio.Levelup, pool[0].clip);
        }
    }
}
