/*
 * Runs the main menu scene as a small state machine driven by menuState. The states cover a timed
 * DOTween splash sequence, the title menu, and an instructions screen shown before a new game.
 * Start reads the last autosave, sets up the UI and builds the splash sequence; Update then
 * dispatches on the state each frame, and UI buttons call the public button methods. Each
 * transition first sets the state to Fading and only sets the next state inside a CameraFade
 * completion callback, so input is ignored while the screen fades. On the titles, currentTime is
 * compared with the menu music length so the whole splash sequence replays when the track ends.
 */
using Code.Events;
using Code.Game;
using Code.Game.CameraUtils;
using Code.Game.SaveSystem;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Code.Game.Behaviours
{
    public class MenuBehaviour : JMMonoBehaviour
    {
        public CameraFade CameraFade = null;
        public GameObject SplashScreens = null;
        public GameObject Titles = null;
        public GameObject Instructions = null;
        public GameObject InstructionsButtons = null;
        public GameObject LoadingIcon = null;

        public Image CalsaTorSplash = null;
        public Text CalsaTorSplashText = null;
        public Image TalvirioSplash = null;
        public Text TalvirioSplashText = null;

        public Text Version = null;

        public Selectable NewGameSelectable = null;
        public Selectable ContinueSelectable = null;
        public GameObject NewGameConfirm = null;
        public Selectable NewGameConfirmYesSelectable = null;
        public Selectable NewGameConfirmNoSelectable = null;

        /// <summary>
        /// Current screen; Fading has no case in Update, so it acts as an input lock during
        /// transitions.
        /// </summary>
        private MenuState menuState = MenuState.Splash1;

        /// <summary>
        /// Built once in Start and kept alive with SetAutoKill(false) so processTitles can rewind
        /// and replay it.
        /// </summary>
        private Sequence splashSequence = null;

        /// <summary>
        /// Seconds on the title loop timer; processTitles compares it with audioTime, and it is
        /// reset whenever the splash replays.
        /// </summary>
        private float currentTime = 0;

        /// <summary>
        /// Length in seconds of the menu music clip, read when the splash sequence starts the
        /// music.
        /// </summary>
        private float audioTime = 0;

        /// <summary>
        /// Filled by enableContinue; decides whether Continue is shown and whether New Game asks
        /// for confirmation.
        /// </summary>
        private bool saveFileExists = false;
        private SaveFile saveFile = null;


        #region Init
        public void Start()
        {
            // Removes a WorldController left over from an earlier scene before the menu sets
            // itself up.
            GameObject worldController = GameObject.Find("WorldController");
            if (worldController != null)
            {
                Destroy(worldController);
            }

            // Must run before the Continue button setup below, which reads saveFileExists.
            enableContinue();

            SplashScreens.gameObject.SetActive(true);

            CalsaTorSplash.gameObject.SetActive(true);
            CalsaTorSplashText.gameObject.SetActive(true);
            TalvirioSplash.gameObject.SetActive(false);
            TalvirioSplashText.gameObject.SetActive(false);

            LoadingIcon.SetActive(false);

            ContinueSelectable.gameObject.SetActive(false);
            // Continue is offered only when an autosave exists and kiosk mode is off.
            if (saveFileExists && !SingletonMonoBehaviour<GameController>.Instance.GameSettings.KioskMode)
            {
                ContinueSelectable.gameObject.SetActive(true);
            } 
            else
            {
                ContinueSelectable.gameObject.SetActive(false);
            }
            NewGameSelectable.interactable = true;
            ContinueSelectable.interactable = true;
            NewGameConfirm.SetActive(false);

            Titles.SetActive(false);
            Instructions.SetActive(false);

            if (SingletonMonoBehaviour<GameController>.Instance != null)
            {
				Version.text = $"v{SingletonMonoBehaviour<GameController>.Instance.GameSettings.Version}";
            }

            if (SingletonMonoBehaviour<AudioController>.Instance != null)
            {
                // Music starts silent; the sequence's first callback starts the menu track.
                SingletonMonoBehaviour<AudioController>.Instance.SetMusicVolume(0.0f);
            }

            // Fades in from opaque black to clear over one second as the scene opens.
            CameraFade.Fade(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), 1, () =>
            {
            });

            // Timeline: at 0 s show the first splash and start the menu music, at 5 s fade the
            // splash image and text over 0.7 s, at 5.7 s hide them, and at 6 s show the titles and
            // enter the Titles state.
            splashSequence = DOTween.Sequence();
            splashSequence.InsertCallback(0, () =>
            {
                Debug.Log("Starting");
                Titles.SetActive(false);
                Instructions.SetActive(false);

                CalsaTorSplash.gameObject.SetActive(true);
                CalsaTorSplashText.gameObject.SetActive(true);

                SingletonMonoBehaviour<AudioController>.Instance.PlaySceneMusic("menu", false);
                // Used as the loop length for the title timer in processTitles.
                audioTime = SingletonMonoBehaviour<AudioController>.Instance.MusicAudioClip.length;
            })
            .AppendInterval(5)
            .Insert(5, CalsaTorSplash.DOFade(0f, 0.7f))
            .Insert(5, CalsaTorSplashText.DOFade(0f, 0.7f))
            .InsertCallback(5.7f, () =>
            {
                CalsaTorSplash.gameObject.SetActive(false);
                CalsaTorSplashText.gameObject.SetActive(false);
            })

            .InsertCallback(6, () =>
            {
                Titles.SetActive(true);
                Titles.GetComponent<Image>().DOFade(1.0f, 1.0f);
                menuState = MenuState.Titles;
                if (saveFileExists && !SingletonMonoBehaviour<GameController>.Instance.GameSettings.KioskMode)
                {
                    // The default selection is Continue when a save can be continued, otherwise
                    // New Game, set through the WaitOneFrameToSelect coroutine.
                    StartCoroutine(WaitOneFrameToSelect(ContinueSelectable));
                } 
                else
                {
                    StartCoroutine(WaitOneFrameToSelect(NewGameSelectable));
                }
            })
            .SetLoops(1)
            .SetAutoKill(false);
        }
        #endregion

        #region Update Functions
        public void Update()
        {
            // Accumulates in every state, but only the Titles state acts on it.
            currentTime += Time.deltaTime;
            switch (menuState)
            {
                case MenuState.Splash1:
                case MenuState.Splash2:

                    // Pressing Action during either splash skips it: the sequence pauses, the
                    // screen fades to black over one second, the titles replace the splashes, and
                    // the screen fades back in before input is accepted again.
                    if (SingletonMonoBehaviour<InputController>.Instance != null)
                    {
                        if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed)
                        {
                            splashSequence.Pause();
                            // Setting Fading at once stops this branch from firing again on later
                            // frames while the fade runs.
                            menuState = MenuState.Fading;
                            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm);
                            CameraFade.Fade(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 1, () =>
                            {
                                CalsaTorSplash.gameObject.SetActive(false);
                                CalsaTorSplashText.gameObject.SetActive(false);
                                TalvirioSplash.gameObject.SetActive(false);
                                TalvirioSplashText.gameObject.SetActive(false);
                                Titles.SetActive(true);
                                CameraFade.Fade(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), 1, () =>
                                {
                                    menuState = MenuState.Titles;
                                    if (saveFileExists && !SingletonMonoBehaviour<GameController>.Instance.GameSettings.KioskMode)
                                    {
                                        StartCoroutine(WaitOneFrameToSelect(ContinueSelectable));
                                    }
                                    else
                                    {
                                        StartCoroutine(WaitOneFrameToSelect(NewGameSelectable));
                                    }
                                });
                            });
                        }
                    }
                    break;

                case MenuState.Titles:
                    processTitles();
                    break;

                case MenuState.Instructions:
                    processInstructions();
                    break;
            }
        }
        #endregion

        // Called from UI
        #region Button Functions
        public void ShowNewGameConfirm()
        {
            // Clears session data on both paths before a new game begins.
            SessionManager.Instance.SessionData = null;

            // With a continuable save, the player must confirm first and the menu buttons are
            // locked behind the dialog; otherwise the game starts at once.
            if (saveFileExists && !SingletonMonoBehaviour<GameController>.Instance.GameSettings.KioskMode)
            {
                NewGameSelectable.interactable = false;
                ContinueSelectable.interactable = false;
                NewGameConfirm.SetActive(true);
                StartCoroutine(WaitOneFrameToSelect(NewGameConfirmYesSelectable));
            }
            else
            {
                StartNewGame();
            }
        }

        public void CancelNewGameConfirm()
        {
            NewGameSelectable.interactable = true;
            ContinueSelectable.interactable = true;
            NewGameConfirm.SetActive(false);
            StartCoroutine(WaitOneFrameToSelect(NewGameSelectable));
        }

        /// <summary>
        /// Fades to black over 0.3 s, swaps the titles for the instructions, fades back over 0.3 s
        /// and only then enters Instructions, where processInstructions waits for input.
        /// </summary>
        public void StartNewGame()
        {
            NewGameConfirm.SetActive(false);
            menuState = MenuState.Fading;
            CameraFade.Fade(new Color(0, 0, 0, 1), 0.3f, () =>
            {
                NewGameSelectable.interactable = false;
                ContinueSelectable.interactable = false;
                Titles.SetActive(false);
                Instructions.SetActive(true);
                CameraFade.Fade(new Color(0, 0, 0, 0), 0.3f, () =>
                {
                    menuState = MenuState.Instructions;
                });
            });
        }
        /// <summary>
        /// Fades music and environmental sound over 0.5 s alongside a 0.5 s fade to black, then
        /// hands the cached autosave to SessionManager.LoadSave.
        /// </summary>
        public void ContinueGame()
        {
            menuState = MenuState.Fading;
            SingletonMonoBehaviour<AudioController>.Instance.FadeOutSceneMusic(0.5f);
            SingletonMonoBehaviour<AudioController>.Instance.FadeOutEnvironmentalFX(0.5f, -80);
            CameraFade.Fade(new Color(0, 0, 0, 1), 0.5f, () =>
            {
                NewGameSelectable.interactable = false;
                ContinueSelectable.interactable = false;
                Titles.SetActive(false);
                SessionManager.Instance.LoadSave(saveFile);
            });
        }
        #endregion

        #region Other Functions
        private void processTitles()
        {
            // Escape quits the application from the titles.
            if (UnityEngine.Input.GetKey(KeyCode.Escape)) { Application.Quit(); }

             // Restarts the splash once the timer is within one second of the music length, e.g. a
             // 60 s clip triggers at 59 s, so the one-second fade to black ends with the track.
             if (currentTime > audioTime - 1)
            {
                // Reset immediately so the check does not fire again every frame during the fade.
                currentTime = 0;
                CameraFade.Fade(new Color(0, 0, 0, 1), 1, () =>
                {
                    Debug.Log("Finished first loop fade");
                    menuState = MenuState.Splash1;
                    // Rewind(true) returns the kept sequence to its start so Play runs every
                    // callback again, including the ones that restart the music and switch back to
                    // Titles.
                    splashSequence.Rewind(true);
                    splashSequence.Play();
                    currentTime = 0;
                    // Zero duration snaps the fade back to clear.
                    CameraFade.Fade(new Color(0, 0, 0, 0), 0, () =>
                    {
                    });
                });
            }
        }

        private void processInstructions()
        {
            // Action starts a new game: hides the buttons, shows the loading icon, fades audio and
            // screen over 0.5 s, then loads the World scene asynchronously by its build index.
            if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed)
            {
                InstructionsButtons.SetActive(false);
                LoadingIcon.SetActive(true);
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm);
                menuState = MenuState.Fading;

                SingletonMonoBehaviour<AudioController>.Instance.FadeOutSceneMusic(0.5f);
                SingletonMonoBehaviour<AudioController>.Instance.FadeOutEnvironmentalFX(0.5f, -80);

                CameraFade.Fade(new Color(0, 0, 0, 1), 0.5f, () =>
                {
                    SceneManager.LoadSceneAsync((int)WorldScenes.World);
                });
            }

            if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Cancel.WasPressed)
            {
                // Resyncs the title loop timer to the music's playback position, because the timer
                // is compared with the clip length once the titles return.
                currentTime = SingletonMonoBehaviour<AudioController>.Instance.MusicAudioSource.time;
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel);
                menuState = MenuState.Fading;
                CameraFade.Fade(new Color(0, 0, 0, 1), 0.5f, () =>
                {
                    // Re-enables the menu buttons that StartNewGame disabled before showing the
                    // instructions.
                    NewGameSelectable.interactable = true;
                    ContinueSelectable.interactable = true;
                    Titles.SetActive(true);
                    Instructions.SetActive(false);
                    CameraFade.Fade(new Color(0, 0, 0, 0), 0.5f, () =>
                    {
                        menuState = MenuState.Titles;
                        StartCoroutine(WaitOneFrameToSelect(NewGameSelectable));
                    });
                });
            }
        }

        /// <summary>
        /// Caches the last autosave and records whether one was found; a null result from
        /// LoadLastAutoSave means there is no save.
        /// </summary>
        private bool enableContinue()
        {
            saveFile = SessionManager.Instance.SaveSystem.LoadLastAutoSave();
            if (saveFile != null)
            {
                saveFileExists = true;
                return true;
            }
            else
            {
                saveFileExists = false;
                return false;
            }
        }

        #endregion
    }
}
