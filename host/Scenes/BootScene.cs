// Scene 0: the five singletons that live for the whole game (DontDestroyOnLoad), wired as in the editor.
using System.Collections.Generic;
using Code.Game;
using Code.Game.Input;
using Code.Game.ScriptableObjects;
using Code.Game.Session;
using InControl;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;

namespace Host
{
    /// <summary>
    /// Builds each boot object with Build.Add and fills its fields directly in code.
    /// </summary>
    internal static class BootScene
    {
        /// <summary>
        /// Shares one settings asset between GameController and LocalisationManager, then fills the
        /// audio, input and session objects by assigning their fields directly.
        /// </summary>
        public static void Create()
        {
            // Loaded once, so GameController and LocalisationManager get the same reference rather
            // than two separate loads.
            var settings = Build.Asset<JMSettings>("Data/JMSettings");

            var game = Build.Add<GameController>("GameController");
            game.GameSettings = settings;
            game.GlobalValues = Build.Asset<GlobalValues>("Data/GlobalValues");

            var audio = Build.Add<AudioController>("AudioController");
            audio.MasterMixer = Engine.Art<AudioMixer>("MasterMixer");
            audio.SceneMusicList = Build.Asset<SceneMusicList>("Data/SceneMusicList");
            // Both single sources sit under the controller's transform, and only the music one is
            // set to loop.
            audio.MusicAudioSource = Build.Add<AudioSource>("Music", audio.transform);
            audio.MusicAudioSource.loop = true;
            audio.GuiSfxAudioSource = Build.Add<AudioSource>("GuiSfx", audio.transform);
            audio.SFXPool = new List<AudioSource>();
            // Four pooled sources, named Sfx0 to Sfx3, also sit under the controller; the pool
            // list is created fresh, so nothing from an earlier list is kept.
            for (int i = 0; i < 4; i++) audio.SFXPool.Add(Build.Add<AudioSource>("Sfx" + i, audio.transform));
            // Each clip's length is the seconds passed here; for example, the text tick lasts 0.05
            // and the level-up lasts 1.5.
            audio.SelectClip = Clip("sfx_select", 0.1f);
            audio.ConfirmClip = Clip("sfx_confirm", 0.3f);
            audio.CancelClip = Clip("sfx_cancel", 0.3f);
            audio.BattleStart = Clip("sfx_battle_start", 1.5f);
            audio.MenuOpen = Clip("sfx_menu_open", 0.3f);
            audio.MenuClose = Clip("sfx_menu_close", 0.3f);
            audio.Error = Clip("sfx_error", 0.3f);
            audio.ReceiveItem = Clip("sfx_receive_item", 1f);
            audio.TextTick = Clip("sfx_text_tick", 0.05f);
            audio.Levelup = Clip("sfx_levelup", 1.5f);
            audio.GainXp = Clip("sfx_gain_xp", 0.1f);

            var input = Build.Add<InputController>("InputController");
            // Keyboard is the only icon set, so InputIconSets holds one entry that maps eight key
            // types to their sprites.
            var keyboard = Build.Add<InputIconSet>("KeyboardIcons", input.transform);
            keyboard.InputDeviceClass = InputDeviceClass.Keyboard;
            keyboard.ActionIcons = new List<ActionIcon>
            {
                Icon(InputKeyType.Action, "key_d"),
                Icon(InputKeyType.Cancel, "key_f"),
                Icon(InputKeyType.Stealth, "key_e"),
                Icon(InputKeyType.Inventory, "key_r"),
                Icon(InputKeyType.Left, "key_left"),
                Icon(InputKeyType.Right, "key_right"),
                Icon(InputKeyType.Up, "key_up"),
                Icon(InputKeyType.Down, "key_down"),
            };
            input.InputIconSets = new List<InputIconSet> { keyboard };

            var localisation = Build.Add<LocalisationManager>("LocalisationManager");
            localisation.GameSettings = settings;

            var session = Build.Add<SessionManager>("SessionManager");
            // SaveSystem goes on the session's own GameObject rather than on a new child, so both
            // components share one object.
            session.SaveSystem = session.gameObject.AddComponent<Code.Game.SaveSystem.SaveSystem>();
        }

        /// <summary>
        /// Pairs a key type with its sprite for the keyboard icon list.
        /// </summary>
        private static ActionIcon Icon(InputKeyType type, string sprite) =>
            new ActionIcon { InputKeyType = type, Icon = Build.Sprite(sprite) };

        /// <summary>
        /// Builds the named clip and overwrites its length with the given value before returning
        /// it.
        /// </summary>
        private static AudioClip Clip(string name, float length)
        {
            var clip = Build.Clip(name);
            clip.length = length;
            return clip;
        }
    }
}
