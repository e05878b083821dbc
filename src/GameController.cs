/*
 * Sets up global engine state once at launch and then, in kiosk mode, sends the game back to the
 * main menu after idleness or on a key chord. Start keeps the object across scene loads, destroys
 * any WorldController already present, switches the pixel fonts to point filtering, and sets the
 * cursor, frame rate and tween defaults. Only after that does it load the first scene.
 * GetGameScale turns the screen height into an integer pixel scale, and GetRenderSize uses that
 * scale to give the low-resolution render size.
 */
using System;
using Code.Game.ScriptableObjects;
using Code.Utils;
using DG.Tweening;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Code.Game
{
    public class GameController : SingletonMonoBehaviour<GameController> {
            public JMSettings GameSettings;
            public GlobalValues GlobalValues;
            /// <summary>
            /// This counts seconds without kiosk input. It grows by Time.deltaTime and is reset to
            /// zero by any key, button or stick press.
            /// </summary>
            private float timeSinceLastPress;

            public void Start()
            {
                Debug.Log(DateTime.Now.ToString("HH:mm:ss"));
                DontDestroyOnLoad(this);

                if (WorldController.Instance != null)
                {
                    Destroy(WorldController.Instance.gameObject);
                }

                // Point filtering keeps the pixel-font texels sharp instead of blurred when
                // scaled. Each font is optional and is skipped when unset.
                if (GameSettings.Font4Px != null)
                {
                    GameSettings.Font4Px.material.mainTexture.filterMode = FilterMode.Point;
                }

                if (GameSettings.Font8Px != null)
                {
                    GameSettings.Font8Px.material.mainTexture.filterMode = FilterMode.Point;
                }
                if (GameSettings.Font8PxReadable != null)
                {
                    GameSettings.Font8PxReadable.material.mainTexture.filterMode = FilterMode.Point;
                }
                if (GameSettings.Font5Px != null)
                {
                    GameSettings.Font5Px.material.mainTexture.filterMode = FilterMode.Point;
                }

                // The cursor is hidden only in a fullscreen build outside the editor; windowed and
                // editor runs keep it visible.
                if (!Application.isEditor && Screen.fullScreen)
                {
                    Cursor.visible = false;
                }
                else
                {
                    Cursor.visible = true;
                }


                Application.targetFrameRate = 60;

                DOTween.useSmoothDeltaTime = true;
                DOTween.defaultUpdateType = UpdateType.Normal;

                // Only debug builds can start at the initializer scene, when StartFromMenu is off.
                // Every other build opens the main menu.
                if (Debug.isDebugBuild)
                {
                    if (GameSettings.StartFromMenu)
                    {
                        SceneManager.LoadScene((int)JMGameScene.MainMenu);
                    }
                    else
                    {
                        SceneManager.LoadScene((int)JMGameScene.Initializer);
                    }
                }
                else
                {
                    SceneManager.LoadScene((int)JMGameScene.MainMenu);
                }
            }

            public void Update()
            {
                if (GameSettings.KioskMode)
                {
                    if (InputManager.AnyKeyIsPressed || InputManager.ActiveDevice.AnyButton.WasPressed || InputManager.ActiveDevice.LeftStick.WasPressed)
                    {
                        timeSinceLastPress = 0;
                    }
                    else
                    {
                        timeSinceLastPress += Time.deltaTime;
                    }

                    // 600 seconds is ten minutes without input. The timer is not reset after the
                    // load, so the scene check is what stops the main menu from reloading every
                    // frame once it is active.
                    if (timeSinceLastPress > 600f)
                    {
                        if (SceneManager.GetActiveScene().buildIndex != (int)JMGameScene.MainMenu)
                        {
                            SceneManager.LoadScene((int)JMGameScene.MainMenu);
                        }
                    }


                    // This fires on the frame that either M or P goes down while both are held.
                    // Holding the chord therefore triggers it once rather than every frame.
                    if ((UnityEngine.Input.GetKeyDown(KeyCode.M) || UnityEngine.Input.GetKeyDown(KeyCode.P)) && UnityEngine.Input.GetKey(KeyCode.M) && UnityEngine.Input.GetKey(KeyCode.P))
                    {
                        if (SceneManager.GetActiveScene().buildIndex != (int)JMGameScene.MainMenu)
                        {
                            SceneManager.LoadScene((int)JMGameScene.MainMenu);
                        }
                    }
                }
            }

            public int GetGameScale()
            {
                // The height-to-divider ratio is rounded up and clamped to 1..16, so a very small
                // screen still gets a scale of 1 and a huge one at most 16.
                return Mathf.Clamp((int)Math.Ceiling(Screen.height / GameSettings.GuiDivider), 1, 16);
            }

            public Vector2 GetRenderSize()
            {
                float scale = GetGameScale();
                // Each dimension is floored at that scale. For example, 1920x1080 at scale 6 gives
                // 320x180.
                return new Vector2((int)Mathf.Floor((float)Screen.width / scale), (int)Mathf.Floor((float)Screen.height / scale));
            }

        }
}
