/*
 * Plays the game's music and sound effects by driving one music AudioSource, one GUI effects
 * source, a pool of effect sources and exposed parameters on an AudioMixer. Music requests pass a
 * scene id to findMusicForScene, and most music methods return early when the matching clip is
 * already on the music source, so a scene that shares music with the last one doesn't restart it.
 * Fades tween the mixer's "MusicVolume" parameter between -80 (silent) and 0 (full) with DOTween,
 * and clip swaps that must be inaudible happen in the tween's completion callback. Start keeps the
 * object alive across scene loads, so music can carry over scene changes.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Game.Audio;
using Code.Game.ScriptableObjects;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using Code.Utils;

namespace Code.Game {
    public class AudioController : SingletonMonoBehaviour<AudioController> {
        public AudioSource MusicAudioSource;
        public AudioMixer MasterMixer;
        public AudioSource GuiSfxAudioSource;
        public SceneMusicList SceneMusicList;

        public AudioClip SelectClip, ConfirmClip, CancelClip, BattleStart, MenuOpen, MenuClose, Error, ReceiveItem, TextTick, Levelup, GainXp;

        public const string GlobalEnvironmentFX = "GlobalEnvironmentFX";
        public const string EnvironmentFX = "EnvironmentFX";
        public List<AudioSource> SFXPool = new List<AudioSource>();

        public AudioClip MusicAudioClip;

        public void Start() {
            // Passing the component still keeps its whole GameObject, and the sources it
            // references there, alive when a new scene loads.
            DontDestroyOnLoad(this);
        }

        public void SetMusicVolume(float volume) {
            // The value goes straight to the exposed mixer parameter; the rest of this class
            // treats -80 as silent and 0 as full volume.
            MasterMixer.SetFloat("MusicVolume", volume);
        }

        public void StopSceneMusic() {
            MusicAudioSource.Stop();
        }
        
        /// <summary>
        /// Start music that corresponds with the passed in scene id.
        /// </summary>
        public void PlaySceneMusic(string sceneId, bool fade = true) {
            var musicToPlay = findMusicForScene(sceneId);
            
            if (musicToPlay != null) {
                if (MusicAudioSource.clip == musicToPlay) return;
                
                // Only this method records the chosen clip in MusicAudioClip; the other music
                // methods change the source's clip without updating it.
                MusicAudioClip = musicToPlay;
                MusicAudioSource.Stop();
                MusicAudioSource.clip = musicToPlay;
                
                if (fade) {
                    MusicAudioSource.Play();

                    var musicVolumeLevel = 0f;
                    MasterMixer.GetFloat("MusicVolume", out musicVolumeLevel);
                    // The fade-in runs only when the mixer is still silent from an earlier
                    // fade-out; otherwise the new clip plays at whatever level the mixer already
                    // has. After FadeOutSceneMusic leaves -80, this tweens back to 0 over one
                    // second.
                    if (musicVolumeLevel <= -80f) {
                        MasterMixer.DOSetFloat("MusicVolume", 0f, 1f).SetEase(Ease.OutQuad);
                    }
                }
                else {
                    // Resetting to 0 first means a mixer left at -80 by an earlier fade-out
                    // doesn't make the new track start silent.
                    MasterMixer.SetFloat("MusicVolume", 0f);
                    MusicAudioSource.Play();
                }
            }
        }

        /// <summary>
        /// Play an audioclip that doesn't correspond with a scene
        /// </summary>
        public void PlayNonSceneMusic(AudioClip audioClipToPlay) {
            if (audioClipToPlay != null) {
                if (MusicAudioSource.clip == audioClipToPlay) return;
                
                MusicAudioSource.Stop();
                MusicAudioSource.clip = audioClipToPlay;
                // Like the unfaded scene path, this forces full volume so an earlier fade-out
                // can't leave the clip inaudible.
                MasterMixer.SetFloat("MusicVolume", 0f);
                MusicAudioSource.Play();
            }
        }

        public void FadeSceneMusic(string sceneId, float fadeOutTime = 1f, float fadeInTime = 1f) {
            var musicToPlay = findMusicForScene(sceneId);
            
            if (musicToPlay != null) {
                if (MusicAudioSource.clip == musicToPlay) return;
                
                // The clip swap waits for the fade-out to finish, so the cut happens at -80. With
                // the defaults the whole change takes two seconds: one second down, then one
                // second back up.
                MasterMixer.DOSetFloat("MusicVolume", -80f, fadeOutTime).SetEase(Ease.InQuad).OnComplete(() => {
                    MusicAudioSource.Stop();
                    MusicAudioSource.clip = musicToPlay;
                    MusicAudioSource.Play();
                    MasterMixer.DOSetFloat("MusicVolume", 0f, fadeInTime).SetEase(Ease.OutQuad);
                });
            }
        }

        /// <summary>
        /// Fade out the current music playing.
        /// </summary>
        public void FadeOutSceneMusic(float fadeOutTime = 1f) {
            // The mixer stays at -80 after this, so later calls that play music at the current
            // level rely on something raising it again.
            MasterMixer.DOSetFloat("MusicVolume", -80f, fadeOutTime).SetEase(Ease.InQuad).OnComplete(()=>{
                MusicAudioSource.Stop();
            });
        }
        
        /// <summary>
        /// This overload fades out only when the scene's music differs from the current clip, and
        /// it doesn't load the new clip.
        /// </summary>
        public void FadeOutSceneMusic(string sceneId, float fadeOutTime = 1f) {
            var musicToPlay = findMusicForScene(sceneId);
            
            if (musicToPlay != null) {
                if (MusicAudioSource.clip == musicToPlay) return;
                
                MasterMixer.DOSetFloat("MusicVolume", -80f, fadeOutTime).SetEase(Ease.InQuad).OnComplete(() => {
                    MusicAudioSource.Stop();
                });
            }
        }

        public void FadeInSceneMusic(string sceneId, float fadeTime = 1f) {
            var musicToPlay = findMusicForScene(sceneId);

            if (musicToPlay != null) {
                if (MusicAudioSource.clip == musicToPlay) return;
                    
                MusicAudioSource.clip = musicToPlay;
                MusicAudioSource.Play();
                // The tween starts from the mixer's current level, so this is meant to follow a
                // fade-out that left the mixer at -80.
                MasterMixer.DOSetFloat("MusicVolume", 0f, fadeTime).SetEase(Ease.OutQuad);
            }
        }

        public void FadeOutEnvironmentalFX(float fadeTime = 1f, float volume = -80f) {
            // Both environment parameters move together; the default target of -80 silences them.
            MasterMixer.DOSetFloat(GlobalEnvironmentFX, volume, fadeTime).SetEase(Ease.InQuad);
            MasterMixer.DOSetFloat(EnvironmentFX, volume, fadeTime).SetEase(Ease.InQuad);
        }
        
        public void FadeInEnvironmentalFX(float fadeTime = 1f) {
            Debug.Log("Fading in envfx");
            MasterMixer.DOSetFloat(GlobalEnvironmentFX, 0f, fadeTime).SetEase(Ease.OutQuad);
            MasterMixer.DOSetFloat(EnvironmentFX, 0f, fadeTime).SetEase(Ease.OutQuad);
        }

        public void SetEnvironmentalFX(float percent) {
            // Interpolate between 0 at 100 percent and -80 at 0 percent
            var volumeToSet = Mathf.Lerp(-80f, 0f, percent / 100f);
            // For example, 50 percent gives Lerp(-80, 0, 0.5) = -40. Mathf.Lerp clamps its third
            // argument to 0–1, so 150 gives 0 and -10 gives -80.
            MasterMixer.SetFloat(GlobalEnvironmentFX, volumeToSet);
            MasterMixer.SetFloat(EnvironmentFX, volumeToSet);
        }

        public void PlaySfx(AudioClip audioClip, AudioSource audioSource = null, int channel = -1) {
            
            // If we didn't assign an audioSource
            if (audioSource == null) {
                // and a channel was not provided
                if (channel == -1) {
                    // Get an available audio source in the pool
                    audioSource = findAvailableSFXAudioSource();
                    // When every pool source is busy, or the pool is empty, the sound is dropped
                    // without error.
                    if (audioSource != null) {
                        audioSource.clip = audioClip;
                        audioSource.Play();
                    }
                }
                else {
                    // Otherwise treat it as a channel
                    audioSource = SFXPool[channel];
                    
                    // Stop the current track and play the new one
                    audioSource.DOFade(0f, 0.1f).OnComplete(() => {
                        audioSource.Stop();
                        // DOFade left the volume at 0, so it is restored before the new clip
                        // plays.
                        audioSource.volume = 1f;
                        audioSource.clip = audioClip;
                        audioSource.Play();
                    });
                }
            }
            else {
                audioSource.clip = audioClip;
                audioSource.Play();    
            }
        }

        public void PlayGuiSfx(GuiSFX guiSfx, GuiSFXPriority guiSfxPriority = GuiSFXPriority.Low) {
            // An enum value that no case covers leaves this null, and the GUI source is then
            // handed a null clip.
            AudioClip clipToPlay = null;
            switch (guiSfx) {
                case GuiSFX.Select:
                    clipToPlay = SelectClip;
                    break;
                case GuiSFX.Confirm:
                    clipToPlay = ConfirmClip;
                    break;
                case GuiSFX.Cancel:
                    clipToPlay = CancelClip;
                    break;
                case GuiSFX.BattleStart:
                    clipToPlay = BattleStart;
                    break;
                case GuiSFX.MenuOpen:
                    clipToPlay = MenuOpen;
                    break;
                case GuiSFX.MenuClose:
                    clipToPlay = MenuClose;
                    break;
                case GuiSFX.Error:
                    clipToPlay = Error;
                    break;
                case GuiSFX.ReceiveItem:
                    clipToPlay = ReceiveItem;
                    break;
                case GuiSFX.TextTick:
                    clipToPlay = TextTick;
                    break;
                case GuiSFX.Levelup:
                    clipToPlay = Levelup;
                    break;
                case GuiSFX.GainXp:
                    clipToPlay = GainXp;
                    break;
            }

            // A Low priority sound is dropped while the GUI source is busy, and a High one stops
            // the current sound and replaces it. For example, a Select tick during a Confirm sound
            // is skipped unless it is passed as High.
            if (!GuiSfxAudioSource.isPlaying) {
                PlaySfx(clipToPlay, GuiSfxAudioSource);
            }
            else {
                if (guiSfxPriority == GuiSFXPriority.High) {
                    GuiSfxAudioSource.Stop();
                    PlaySfx(clipToPlay, GuiSfxAudioSource);
                }
            }
        }
        
        public void PlayGuiSfx(AudioClip audioClip) {
            // This overload takes no priority, so it always yields to a sound that is already
            // playing.
            if (!GuiSfxAudioSource.isPlaying) {
                PlaySfx(audioClip, GuiSfxAudioSource);
            }
        }

        private AudioClip findMusicForScene(string sceneIdToSearchFor) {
            AudioClip musicToPlay = null;

            if (SceneMusicList != null) {
                foreach (var sceneMusic in SceneMusicList.SceneMusic) {
                    if (sceneMusic.SceneId == sceneIdToSearchFor) {
                        musicToPlay = sceneMusic.AudioClip;
                        break;
                    }
                    
                    // If this scene doesn't have the id we want...
                    // see if id is contained in it's list of scene ids.
                    foreach (var sceneId in sceneMusic.SceneIds) {
                        if (sceneId == sceneIdToSearchFor) {
                            musicToPlay = sceneMusic.AudioClip;
                            break;
                        }
                    }
                    // The inner break only leaves the SceneIds loop, so this break stops the outer
                    // search. A matching entry with no clip doesn't stop it.
                    if (musicToPlay != null) break;
                }
            }

            return musicToPlay;
        }

        // Finds an available audio source from the SFX pool
        private AudioSource findAvailableSFXAudioSource() {
            AudioSource outAs = null;
            // The loop has no break, so it returns the last idle source in pool order, not the
            // first.
            foreach (var audioSource in SFXPool) {
                if (!audioSource.isPlaying) {
                    outAs = audioSource;
                }                
            }

            return outAs;
        }

        private bool isAudioSourcePlaying(GuiSFX guiSfx) {
            AudioClip clipToPlay = null;
            // Only Select, Confirm and Cancel map to a clip here. The check scans the SFX pool,
            // not the GUI source.
            switch (guiSfx) {
                case GuiSFX.Select:
                    clipToPlay = SelectClip;
                    break;
                case GuiSFX.Confirm:
                    clipToPlay = ConfirmClip;
                    break;
                case GuiSFX.Cancel:
                    clipToPlay = CancelClip;
                    break;
            }

            foreach (var audioSource in SFXPool) {
                if (audioSource.isPlaying && audioSource.clip == clipToPlay) {
                    return true;
                }
            }

            return false;
        }
    }
}
