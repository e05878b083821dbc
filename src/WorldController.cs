/*
 * Runs the overworld as a singleton that survives scene loads. It loads maps, places the player,
 * polls input each frame according to the current world state, and hands control to battles and
 * cutscenes and back again. Most control arrives through events registered in Start. A warp or
 * battle start fades the camera, stores its target in fields such as nextPortalId, PlayerPosition
 * or the battle data, and loads a scene. When a WorldReadyEvent later arrives, OnWorldReady reads
 * those fields to place the player, reapply saved chest state, run cutscenes and fade in.
 * WorldState is the shared switch that Update reads; each handler sets it before starting
 * asynchronous work so the frame loop stops moving the player in the meantime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Events.EventTypes.Cutscene;
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Events.EventTypes.Cutscene;
using Code.Events.EventTypes.World;
using Code.Game.Battle.Rewards;
using Code.Game.Behaviours;
using Code.Game.Cutscene;
using Code.Game.CameraUtils;
using Code.Game.Entities;
using Code.Game.Gui;
using Code.Game.Session;
using Code.Game.ScriptableObjects.Battle;
using Code.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using Code.Game.Battle.Cutscene;
using Code.Game.Behaviours.Environment;

namespace Code.Game
{
    public class WorldController : SingletonMonoBehaviour<WorldController>
    {
        /// <summary>
        /// Duration shared by camera fades and environmental audio fades on warps and at map start.
        /// Battle fades use their own 1.5 second value instead.
        /// </summary>
        public const float FadeTime = 1;

        public EventSystem EventSystem;
        public PlayerEntity PlayerEntity;
        public GameObjectCache GameObjectCache = new GameObjectCache();
        public Transform TilemapTransform;
        public Transform SceneryTransform;
        public Transform PlayerTransform;

        public CutsceneController CutsceneController;

        public WorldGuiManager WorldGuiManager;
        public DebugGuiManager DebugGuiManager;
        public GameMenuGuiManager GameMenuGuiManager;
        public ItemShopGuiManager ItemShopGuiManager;

        public WorldState WorldState;

        public CameraFollow CameraFollow;
        public CameraShake CameraShake;
        public CameraFade CameraFade;
        public BattleGlitch BattleGlitch;

        public Facing PlayerFacing = Facing.DownRight;
        public IdleFacing PlayerIdleFacing = IdleFacing.DownLeft;
        public GameObject WorldUI, DebugUI, RenderStuff;
        /// <summary>
        /// In the shown code this is only passed to the debug panel when it is toggled.
        /// </summary>
        public int DangerCounter = 0;

        /// <summary>
        /// Target portal for the next map load. It is set by OnWarpToPortal inside its fade
        /// callback and by GameOverSelectContinue. OnWorldReady consumes it only when
        /// PlayerPosition.Position is zero, then resets it, so an empty string means no portal is
        /// pending.
        /// </summary>
        private string nextPortalId = string.Empty;
        /// <summary>
        /// When false, OnBattleStart returns at once and no battle transition happens; it is
        /// toggled through SetBattlesEnabled.
        /// </summary>
        private bool battleEnabled = true;
        public CutsceneAndBattleBehaviour CutsceneAndBattleBehaviour;

        /// <summary>
        /// Set by OnPlayCutsceneAndBattle, whose cutscene plays without being marked completed.
        /// OnBattleEnd adds it to completed cutscenes only on a win, so a lost fight lets the
        /// cutscene and battle trigger again.
        /// </summary>
        public CutsceneMeta CutsceneMetaPreBattle;
        public bool WorldIsReady => worldIsReady;
        /// <summary>
        /// Cleared at the start of OnWorldReady and by LoadLevel(PlayerPosition), and set true only
        /// at the end of OnWorldReady, so it stays false for the whole map setup.
        /// </summary>
        private bool worldIsReady = false;

        public bool IsStealthEnabled;

        /// <summary>
        /// Scene and spawn point for the next map. A nonzero Position takes priority over portal
        /// placement in OnWorldReady and is zeroed after use, so it applies to a single load.
        /// </summary>
        public PlayerPosition PlayerPosition;
        /// <summary>
        /// Set by StorePlayerFacingDirection; when true, OnWorldReady forces the idle facing to
        /// DownRight on arrival.
        /// </summary>
        public bool SetFacingDown = false;

        /// <summary>
        /// Battle setup captured in OnBattleStart and held across the scene load until
        /// OnBattleReady passes it to the battle controller; OnBattleEnd clears it.
        /// </summary>
        private List<GameObject> battleEnemies;
        private BattleBackdropSet battleBackdropSet;
        private BattleCutsceneData battleCutsceneData;


        /// <summary>
        /// Raises WorldLoadNewMapEvent before the load starts so listeners can react to the map
        /// change; the optional callback runs once the scene has finished loading.
        /// </summary>
        public void LoadLevel(int sceneId, TweenCallback callback = null)
        {
            Raise(new WorldLoadNewMapEvent());
            StartCoroutine(loadSceneAsync(sceneId, callback));
        }

        public void LoadLevel(string sceneId, TweenCallback callback = null)
        {
            Raise(new WorldLoadNewMapEvent());
            StartCoroutine(loadSceneAsync(sceneId, callback));
        }

        /// <summary>
        /// Stores a new PlayerPosition built from the argument, so later writes such as zeroing
        /// Position in OnWorldReady change the controller's own copy and not the caller's object.
        /// </summary>
        public void LoadLevel(PlayerPosition playerPosition, TweenCallback callback = null)
        {
            worldIsReady = false;
            Raise(new WorldLoadNewMapEvent());
            
            PlayerPosition = new PlayerPosition
            {
                Position = playerPosition.Position,
                SceneId = playerPosition.SceneId
            };

            StartCoroutine(loadSceneAsync(PlayerPosition.SceneId, callback));
        }



        /// <summary>
        /// Marks the world as Loading, then polls the async load once per frame until it reports
        /// done, and only then invokes the callback. A null callback is skipped.
        /// </summary>
        private IEnumerator loadSceneAsync(int sceneId, TweenCallback callback)
        {
            WorldState = WorldState.Loading;
            
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneId);
    
            while (!asyncLoad.isDone)
            {
                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Same per-frame polling as the int overload, keyed by scene name, but it does not change
        /// WorldState.
        /// </summary>
        public IEnumerator loadSceneAsync(string sceneId, TweenCallback callback)
        {

            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneId);
    
            while (!asyncLoad.isDone)
            {
                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
        }


        /// <summary>
        /// Runs from the singleton base on wake. The render objects and camera fade start active,
        /// while the menu and shop managers start hidden until their Show calls.
        /// </summary>
        protected override void OnAwake()
        {
            RenderStuff.gameObject.SetActive(true);
            GameMenuGuiManager.gameObject.SetActive(false);
            ItemShopGuiManager.gameObject.SetActive(false);
            CameraFade.gameObject.SetActive(true);
            
        }

        public void Start()
        {
            Debug.Log("World started");
            // Keeps this controller alive across every scene load, so its fields carry state from
            // one map to the next and into and out of battle.
            DontDestroyOnLoad(this);

            //If attempting to load from world then boot from Boostrap
            if (GameController.Instance == null)
            {
                // Without a GameController the game was not started from the bootstrap scene, so
                // scene 0 is loaded instead and Start returns before any listener is registered.
                Debug.Log("No GameController: Boostrapping from WorldController");
                SceneManager.LoadScene(0);
                return;
            }

            DebugUI.SetActive(false);
            Debug.Log("Done bootstrapping world");
            // The bootstrapped event is raised before the listeners below are added, so this
            // controller does not receive its own WorldBootstrappedEvent through them.
            Raise(new WorldBootstrappedEvent());
            AddListener<WorldReadyEvent>(OnWorldReady);
            AddListener<WarpToPortalEvent>(OnWarpToPortal);
            AddListener<WarpToMapEvent>(OnWarpToMap);
            AddListener<CutscenePlayEvent>(OnPlayCutscene);
            AddListener<CutscenePlayAndBattleEvent>(OnPlayCutsceneAndBattle);
            AddListener<CutsceneEndEvent>(OnEndCutscene);
            AddListener<BattleStartEvent>(OnBattleStart);
            AddListener<BattleReadyEvent>(OnBattleReady);
            AddListener<BattleEndEvent>(OnBattleEnd);
        }

        /// <summary>
        /// Sets up each freshly loaded map. It refreshes scene references, places the player from a
        /// saved position or a pending portal, reapplies chest state, then either starts an
        /// autoplay cutscene or fades in and quicksaves. The order matters: the player must be
        /// found and scaled before being moved, and placed before the camera snaps to it.
        /// </summary>
        public void OnWorldReady(WorldReadyEvent worldReadyEvent)
        {
            worldIsReady = false;
            
            Debug.Log("World Ready: " + SceneManager.GetActiveScene().name);

            WorldGuiManager.Instance.ShowLoadingIcon();
            // Turns the event system off for one frame so UI input from the previous scene does
            // not carry over.
            StartCoroutine(WaitForFrameToEnableEventSystem());
            RenderStuff.gameObject.SetActive(true);

            if (PlayerPosition == null)
            {
                PlayerPosition = new PlayerPosition();
            }

            // Always records the active scene name, so later reloads such as battle returns and
            // game-over continues use the current map.
            PlayerPosition.SceneId = SceneManager.GetActiveScene().name;




            //Setup camera
            GameObject cameraController = GameObject.Find("CameraContainer") ?? GameObject.Find("CameraContainerRainy");
            // Either camera container name is accepted; if neither exists, the previous camera
            // references are kept.
            if (cameraController != null)
            {
                CameraFollow = cameraController.GetComponent<CameraFollow>();
                CameraShake = cameraController.GetComponentInChildren<CameraShake>();
                BattleGlitch = cameraController.GetComponentInChildren<BattleGlitch>();
            }

            //New World = new cache
            GameObjectCache.Reset();


            //Setup player
            GameObject player = GameObject.FindGameObjectWithTag("Player");

            // Tilemap and Scenery are optional; when one is missing its transform field keeps its
            // earlier value.
            GameObject tilemap = GameObject.Find("Tilemap");
            if (tilemap)
            {
                TilemapTransform = tilemap.GetComponent<Transform>();
            }

            GameObject scenery = GameObject.Find("Scenery");
            if (scenery)
            {
                SceneryTransform = GameObject.Find("Scenery").GetComponent<Transform>();
                // Scenery children are snapped to whole-unit local positions before any portal
                // lookup, which reads spawn points relative to those children.
                snapObjects(scenery);
            }


            if (player)
            {


                PlayerEntity = player.GetComponent<PlayerEntity>();
                PlayerTransform = player.GetComponent<Transform>();

                // A warp that asked to face down overrides the stored idle facing before it is
                // applied to the new player.
                if (SetFacingDown)
                {
                    PlayerIdleFacing = IdleFacing.DownRight;
                }

                PlayerEntity.UpdateFacingDirectionOnScreenTransition(PlayerIdleFacing);
                PlayerEntity.SetMoveAnimation();


                // Runs on the tilemap and scenery before the player is moved, so spawn positions
                // are read after the world has been scaled.
                EmbiggenWorld();

                //Move player to position from savegame
                if (PlayerPosition.Position != Vector3.zero)
                {
                    // A saved or battle-return position wins over a pending portal; zeroing it
                    // afterwards means the next map falls back to portal placement.
                    PlayerTransform.position = PlayerPosition.Position;
                    //Devnote: I'm setting to zero so this is once-off
                    PlayerPosition.Position = Vector3.zero;
                }
                else if (nextPortalId != string.Empty)
                {
                    // Portal placement also sets ambient light, environmental audio and automatic
                    // doors for the arrival point.
                    MovePlayerToPortal(nextPortalId);

                    //Now the player has moved to the portal, mark that as the "entrance" point if they save during this area
                    SessionManager.Instance.SessionData.LastPortalId = nextPortalId;
                    nextPortalId = string.Empty;
                }

                // The camera only takes the player as its target if it has none, then jumps
                // straight to it instead of easing across the map.
                if (CameraFollow != null)
                {
                    if (CameraFollow.target == null)
                    {
                        CameraFollow.target = player;
                    }
                    CameraFollow.GoToTarget();
                }



                // Replays persistent session state, such as opened chests, onto the objects of the
                // new map.
                PrepareWorld();


                AudioController.Instance.PlaySceneMusic(PlayerPosition.SceneId, false);
                AudioController.Instance.FadeInEnvironmentalFX(FadeTime);

                // Only objects tagged Cutscene are scanned. If several autoplay cutscenes are
                // playable, the last one found wins. A cutscene flagged as both autoplay and
                // initialiser is treated only as autoplay.
                GameObject[] cutsceneObjects = GameObject.FindGameObjectsWithTag("Cutscene");
                CutsceneData autoPlayCutscene = null;
                List<CutsceneData> initialiserCutscenes = new List<CutsceneData>();



                foreach (GameObject cutsceneObject in cutsceneObjects)
                {

                    CutsceneData cutsceneData = cutsceneObject.GetComponent<CutsceneData>();
                    if (cutsceneData != null)
                    {
                        if (cutsceneData.AutoPlayOnSceneStart && cutsceneData.IsCutscenePlayable())
                        {
                            autoPlayCutscene = cutsceneData;
                        }
                        else if (cutsceneData.IsInitialiser && cutsceneData.IsCutscenePlayable())
                        {
                            //Initialiser cutscenes activate immediately and do not play or finish. They exist as persistent game objects that can do checks such as ObjectiveGreenChestFirstCutscene
                            initialiserCutscenes.Add(cutsceneData);
                        }
                    }
                    
                }
                
                // Each initialiser starts immediately and is still marked as completed.
                foreach (CutsceneData initialiserCutscene in initialiserCutscenes)
            {
                Debug.Log($"Playing initialiser cutscene: {initialiserCutscene.CutsceneMeta.name}", initialiserCutscene.gameObject);
                CutsceneController.PlayCutscene(initialiserCutscene, true); //Initialisers still write to completed cutscenes
            }

                //Load the start cutscene if applicable
                if (autoPlayCutscene != null)
                {



                    // The session position is written before the cutscene so that the save made
                    // when it ends points at this map.
                    WorldGuiManager.Instance.HideLoadingIcon();
                    SessionManager.Instance.SessionData.PlayerPosition.SetPlayerPosition(PlayerPosition.SceneId, PlayerTransform.position); // the autosave at its end is on this map
                    Debug.Log($"Playing scene start cutscene: {autoPlayCutscene.CutsceneMeta.name}", autoPlayCutscene.gameObject);
                    Raise(new CutscenePlayEvent(autoPlayCutscene));
                }
                else
                {
                    // Without an autoplay cutscene the world stays frozen in Fade until the
                    // fade-in finishes. Only then does gameplay resume, the UI appear and a
                    // quicksave record the arrival.
                    Debug.Log("Fade in ");
                    WorldState = WorldState.Fade;
                    CameraFade.Fade(new Color(0, 0, 0, 0), FadeTime, (()=> {
                        Debug.Log("Finish fade in");
                        WorldState = WorldState.Gameplay;
                        WorldGuiManager.Instance.HideLoadingIcon();
                        WorldGuiManager.Instance.ShowPlayerUI();
                        WorldGuiManager.Instance.ShowPortalUI();
                        WorldGuiManager.Instance.WorldInputHelper.Show(false, false, false, true, false);
                        SessionManager.Instance.SessionData.PlayerPosition.SetPlayerPosition(PlayerPosition.SceneId, PlayerTransform.position);
                        SessionManager.Instance.QuickSave();
                    }));
                }

            }

            // Set even when the scene has no player, so maps without a player still count as
            // ready.
            worldIsReady = true;

            Debug.Log("Finished loading map");
        }


        private IEnumerator waitOneFrameToWarmupAllShaders()
        {
            yield return null;
            Shader.WarmupAllShaders();
        }




        /// <summary>
        /// Each frame, first handles the debug-build keys, then mirrors the player's stealth flag,
        /// refreshes the world GUI, and finally dispatches on WorldState to the input handling for
        /// that state.
        /// </summary>
        private void Update()
        {
            if (Debug.isDebugBuild)
            {
                // The debug menu can only be opened or closed while in Gameplay; opening it stores
                // Gameplay as the previous state, and closing it always returns to Gameplay.
                if (InputController.Instance != null && InputController.Instance.PlayerActions.DebugMenu.WasPressed &&
                    WorldState == WorldState.Gameplay)
                {
                    //Toggle Debug
                    if (DebugUI.activeSelf == false)
                    {
                        DebugGuiManager.PreviousWorldState = WorldState;
                        WorldState = WorldState.DebugPanel;
                    }
                    else
                    {
                        //Switch back to previous
                        WorldState = WorldState.Gameplay;
                    }

                    DebugGuiManager.SetDangerCounter(DangerCounter);
 
                    DebugUI.SetActive(!DebugUI.activeSelf);
                    if (DebugUI.activeInHierarchy)
                    {
                        //Sets screen to default select state
                        DebugGuiManager.Show();
                    }
                } else if (UnityEngine.Input.GetKeyUp("9"))
                {
                    // Debug shortcut that warps to the test map without the face-down option.
                    Raise(new WarpToMapEvent("test_all_enemies", false));
                }
            }
            

            // With no player, stealth is forced off so that the screen's stealth look does not
            // persist.
            if (PlayerEntity != null)
            {
                IsStealthEnabled = PlayerEntity.IsStealthEnabled;
            }
            else
            {
                //Need to do this so when the player is Null the screen doesn't look grey
                IsStealthEnabled = false; 
            }
            if (PlayerEntity != null)
            {
                WorldGuiManager.UpdateGUI(PlayerEntity.transform);
            }




            // Only the states listed below do per-frame work; any other state, such as Loading,
            // Battle or DebugPanel, does nothing here.
            switch (WorldState)
            {
                case WorldState.Gameplay:
                    if (PlayerEntity != null)
                    {
                        PlayerEntity.IsInCutscene = false;
                        PlayerEntity.MovePlayer();
                        PlayerEntity.Interact();
                        // The session position is updated every gameplay frame, so a quicksave at
                        // any moment stores where the player stands.
                        SessionManager.Instance.SessionData.PlayerPosition.Position = PlayerTransform.position;
                    }
                    else
                    {
                        WorldGuiManager.HideAllPlayerUI();
                    }

                    // Several menu presses can be handled in one frame; each check below runs on
                    // its own, and the last one to set WorldState wins.
                    if (InputController.Instance != null && InputController.Instance.PlayerActions.Inventory.WasPressed)
                    {
                        if (PlayerEntity != null) PlayerEntity.SetIdle();
                        WorldGuiManager.HideAllPlayerUI();
                        WorldGuiManager.HidePortalUI();
                        WorldGuiManager.WorldInputHelper.Hide();
                        GameMenuGuiManager.Show();
                        WorldState = WorldState.Inventory;
                    }
                    if (InputController.Instance != null && InputController.Instance.PlayerActions.ExitMenu.WasPressed)
                    {
                        WorldGuiManager.ShowExitMenu();
                        WorldState = WorldState.ExitMenu;
                    }
                    if (InputController.Instance != null && InputController.Instance.PlayerActions.QuickSave.WasPressed)
                    {
                        SessionManager.Instance.QuickSave();
                    }
                    if (InputController.Instance != null && InputController.Instance.PlayerActions.QuickLoad.WasPressed)
                    {
                        SessionManager.Instance.LoadSave(true);
                    }

                    break;
                // While a cutscene runs, player control is suspended, and the Cancel button skips
                // the cutscene only if it is marked skippable.
                case WorldState.Cutscene:
                    PlayerEntity.IsInCutscene = true;
                    WorldGuiManager.Instance.UpdateInput();
                    if (CutsceneController.CurrentCutsceneData.IsSkippable && InputController.Instance.PlayerActions.Cancel.WasPressed)
                    {
                        CutsceneController.SkipCutscene();
                    }
                    break;

                // Keeps the player idle throughout fades so that movement input is ignored during
                // transitions.
                case WorldState.Fade: //Freeze Player
                    PlayerEntity.SetIdle();
                    break;
                // BattleInitiate lasts exactly one frame before becoming Battle, which leaves the
                // gameplay case while the battle transition plays.
                case WorldState.BattleInitiate:
                    WorldState = WorldState.Battle;
                    break;

                case WorldState.Inventory:
                    WorldGuiManager.HideAllPlayerUI();
                    WorldGuiManager.WorldInputHelper.Hide();
                    GameMenuGuiManager.UpdateInput();
                    break;
                case WorldState.Shop:
                    WorldGuiManager.HideAllPlayerUI();
                    WorldGuiManager.WorldInputHelper.Hide();
                    ItemShopGuiManager.UpdateInput();
                    break;

                // Action advances the tutorial screens; once it is complete, the flag is cleared
                // so the tutorial is not shown again, and gameplay resumes.
                case WorldState.EncounterTutorial:
                    if (InputController.Instance.PlayerActions.Action.WasPressed)
                    {
                        WorldGuiManager.EncounterTutorial.ShowNextScreen();
                    }
                    if (WorldGuiManager.EncounterTutorial.IsComplete)
                    {
                        WorldGuiManager.EncounterTutorial.Hide();
                        SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowEncounterTutorial = false;
                        WorldState = WorldState.Gameplay;
                    }
                    break;
            }
        }

        #region Level Change

        /// <summary>
        /// Applies Embiggener to both the tilemap and the scenery roots; it depends on both
        /// transforms having been found by OnWorldReady.
        /// </summary>
        public void EmbiggenWorld()
        {
            Embiggener.EmbiggenGameObjectScale(TilemapTransform.gameObject, false);

            Embiggener.EmbiggenGameObjectScale(SceneryTransform.gameObject, false);
        }

        #endregion

        #region Battle
        /// <summary>
        /// Starts the transition into battle. It freezes the world, hides the UI, swaps the audio,
        /// then plays the glitch effect. Inside the glitch callback it stores the battle setup and
        /// the return position, then loads battle scene 2.
        /// </summary>
        public void OnBattleStart(BattleStartEvent battleStartEvent)
        {



            if (!battleEnabled)
            {
                return;
            }

            //Freeze Player, play music, fade out, preload battle data
            WorldState = WorldState.BattleInitiate;
            WorldGuiManager.HideAllPlayerUI();
            WorldGuiManager.HidePortalUI();
            WorldGuiManager.WorldInputHelper.Hide();
            PlayerEntity.SetIdle();
            AudioController.Instance.StopSceneMusic();
            AudioController.Instance.FadeOutEnvironmentalFX(0.5f, -80);
            AudioController.Instance.PlaySfx(AudioController.Instance.BattleStart);

            // The battle data is captured only when the glitch finishes, so OnBattleReady in the
            // loaded scene reads the values from this event.
            BattleGlitch.DoGlitch(()=>
            {
                battleEnemies = battleStartEvent.EnemyNames;
                battleBackdropSet = battleStartEvent.BattleBackdropSet;
                battleCutsceneData = battleStartEvent.BattleCutsceneData;
                
                // Saving the current position makes OnWorldReady put the player back on this spot
                // after a won battle, instead of at a portal.
                PlayerPosition.Position = PlayerTransform.position;
                LoadLevel(2, (()=>{
                    WorldController.Instance.WorldGuiManager.HideLoadingIcon();
                    WorldUI.SetActive(false);
                }));
            });

            WorldGuiManager.ShowLoadingIcon();
        }

        /// <summary>
        /// Runs in the battle scene with the setup stored by OnBattleStart, then picks boss music
        /// if the battle contains a boss and normal battle music otherwise.
        /// </summary>
        public void OnBattleReady(BattleReadyEvent battleReadyEvent)
        {
            BattleController.Instance.Initialize(battleEnemies, battleBackdropSet, battleCutsceneData);

            if (BattleController.Instance.BattleHasBoss())
            {
                AudioController.Instance.PlayNonSceneMusic(BattleController.Instance.BossMusic);
            }
            else
            {
                AudioController.Instance.PlayNonSceneMusic(BattleController.Instance.BattleMusic);
            }
        }

        /// <summary>
        /// Clears the stored battle setup, then fades to black over 1.5 seconds. A win marks any
        /// pending pre-battle cutscene as completed and reloads the saved map. A loss instead shows
        /// the game-over screen. Either way the state becomes BattlePost.
        /// </summary>
        public void OnBattleEnd(BattleEndEvent battleEndEvent)
        {
            battleEnemies = null;
            battleBackdropSet = null;
            battleCutsceneData = null;
            
            float BattleFadeOutSeconds = 1.5f;

            StartCoroutine(WaitForFrameToEnableEventSystem());


            if (battleEndEvent.Win)
            {
                AudioController.Instance.FadeOutSceneMusic(BattleFadeOutSeconds);

                if (CutsceneMetaPreBattle != null)
                {
                    Debug.Log($"Completed battle: {CutsceneMetaPreBattle.name}");
                    CutsceneController.Instance.AddCutsceneToCompletedCutscenes(CutsceneMetaPreBattle);
                }
                //Player won battle
                CameraFade.Fade(new Color(0, 0, 0, 1), BattleFadeOutSeconds, (() =>
                {

                    // Reloads the map recorded in OnWorldReady; the position saved in
                    // OnBattleStart is nonzero, so the player reappears where the fight began.
                    WorldController.Instance.LoadLevel(PlayerPosition.SceneId);
                    WorldController.Instance.WorldUI.SetActive(true);
                    WorldState = WorldState.BattlePost;
                }));
            }
            else
            {
                CameraFade.Fade(new Color(0, 0, 0, 1), BattleFadeOutSeconds, (() =>
                {

                    WorldController.Instance.WorldUI.SetActive(true);
                    WorldGuiManager.Instance.ShowGameOver();
                    WorldState = WorldState.BattlePost;
                }));
            }
        }
        #endregion



        /// <summary>
        /// Finds the player by object name and copies its current move and idle facing, so the next
        /// map can restore them.
        /// </summary>
        public void StorePlayerFacingDirection(bool setFacingDown = false)
        {
            PlayerEntity player = GameObject.Find("Player").GetComponent<PlayerEntity>();
            PlayerFacing = player.GetFacingDirection();
            PlayerIdleFacing = player.GetIdleFacingDirection();
            SetFacingDown = setFacingDown;
        }

        /// <summary>
        /// Freezes the world and hides the UI, then fades to black and loads the portal's target
        /// map. The target portal id is stored only inside the fade callback, just before the load,
        /// and OnWorldReady picks it up there.
        /// </summary>
        public void OnWarpToPortal(WarpToPortalEvent warpToPortalEvent)
        {
            WorldState = WorldState.Fade;
            WorldGuiManager.Instance.HidePlayerUI();
            WorldGuiManager.Instance.HidePortalUI();
            WorldGuiManager.Instance.ShowLoadingIcon();
            WorldGuiManager.Instance.WorldInputHelper.Hide();
            WorldGuiManager.Instance.ObjectiveStatus.Hide();
            AudioController.Instance.FadeOutSceneMusic(warpToPortalEvent.sourcePortal.TargetMap, 1);
            AudioController.Instance.FadeOutEnvironmentalFX(FadeTime);
            // Zeroing the position makes OnWorldReady choose the portal as the spawn point instead
            // of a saved position.
            PlayerPosition.Position = Vector3.zero;
            StorePlayerFacingDirection(warpToPortalEvent.FaceActorDownOnWarp);
            CameraFade.Fade(new Color(0, 0, 0), FadeTime, (() =>{
                nextPortalId = warpToPortalEvent.sourcePortal.TargetPortal;
                WorldController.Instance.LoadLevel(warpToPortalEvent.sourcePortal.TargetMap);
            }));
        }

        /// <summary>
        /// Same fade-and-load sequence as a portal warp but with no target portal, so the player
        /// keeps the scene's own placement.
        /// </summary>
        public void OnWarpToMap(WarpToMapEvent warpToMapEvent)
        {
            WorldState = WorldState.Fade;
            WorldGuiManager.Instance.HidePlayerUI();
            WorldGuiManager.Instance.HidePortalUI();
            WorldGuiManager.Instance.ShowLoadingIcon();
            WorldGuiManager.Instance.WorldInputHelper.Hide();
            //WARNING: this doesn't hide the status

            AudioController.Instance.FadeOutSceneMusic(warpToMapEvent.SceneId, 1);
            AudioController.Instance.FadeOutEnvironmentalFX(FadeTime);
            StorePlayerFacingDirection();
            PlayerPosition.Position = Vector3.zero;

            CameraFade.Fade(new Color(0, 0, 0), FadeTime, (() =>
            {
                WorldController.Instance.LoadLevel(warpToMapEvent.SceneId);
            }));
        }



        /// <summary>
        /// Refuses to start while another cutscene is running. A skippable cutscene shows only the
        /// skip prompt; otherwise the input helper is hidden. The state becomes Cutscene before
        /// playback starts.
        /// </summary>
        private void playCutscene(CutsceneData cutsceneData, bool addCutsceneToCompletedCutscenes = true)
        {
            if (WorldState == WorldState.Cutscene)
            {
                Debug.LogWarning("StartCutscene: Scene already in progress");
                return;
            }

            if (cutsceneData.IsSkippable)
            {
                WorldGuiManager.Instance.WorldInputHelper.OnShowDangerIcon(false);
                WorldGuiManager.Instance.WorldInputHelper.OnShowHideActionText(false);
                WorldGuiManager.Instance.WorldInputHelper.OnShowHideInventoryText(false);
                WorldGuiManager.Instance.WorldInputHelper.OnShowHideSkipText(true);
            }
            else
            {
                WorldGuiManager.Instance.WorldInputHelper.Hide();
            }


            WorldState = WorldState.Cutscene;
            CutsceneController.PlayCutscene(cutsceneData, addCutsceneToCompletedCutscenes);
        }

        #region Cutscene Handlers

        public void OnPlayCutscene(CutscenePlayEvent cutscenePlayEvent)
        {
            playCutscene(cutscenePlayEvent.CutsceneData);
        }

        /// <summary>
        /// Remembers the behaviour so the battle can start once the cutscene ends, and plays the
        /// cutscene without marking it completed; completion is recorded only on a won battle.
        /// </summary>
        public void OnPlayCutsceneAndBattle(CutscenePlayAndBattleEvent cutscenePlayAndBattleEvent)
        {
            WorldGuiManager.Instance.WorldInputHelper.Hide();

            CutsceneAndBattleBehaviour = cutscenePlayAndBattleEvent.CutsceneAndBattleBehaviour;
            CutsceneMetaPreBattle = cutscenePlayAndBattleEvent.CutsceneAndBattleBehaviour.CutsceneData.CutsceneMeta;

            playCutscene(CutsceneAndBattleBehaviour.CutsceneData, false);
        }

        //Fired when cutscene ends to update gamestate
        public void OnEndCutscene(CutsceneEndEvent cutsceneEndEvent)
        {
            StartCoroutine(waitOneFrameForCutsceneToFinish());
        }

        /// <summary>
        /// Waits one frame before restoring gameplay and the UI, then quicksaves. If a
        /// cutscene-and-battle behaviour is held, it raises the battle start from that behaviour's
        /// enemies, backdrop and battle cutscene.
        /// </summary>
        public IEnumerator waitOneFrameForCutsceneToFinish()
        {
            yield return null;

            WorldState = WorldState.Gameplay;

            WorldGuiManager.Instance.ShowPlayerUI();
            WorldGuiManager.Instance.ShowPortalUI();
            WorldGuiManager.Instance.WorldInputHelper.Show(false, false, false, true, false);

            SessionManager.Instance.QuickSave();


            // When this is non-null, ending the cutscene leads straight into a battle, after the
            // save above.
            if (CutsceneAndBattleBehaviour != null)
            {
        
                
                Raise(new BattleStartEvent(
                    CutsceneAndBattleBehaviour.EnemyNames.Enemies,
                    CutsceneAndBattleBehaviour.BattleBackdropSet,
                    CutsceneAndBattleBehaviour.BattleCutsceneData));
            }
        }
        
        #endregion
        
        /// <summary>
        /// Restarts from the last saved portal on the current map. Zeroing the position forces
        /// portal placement; health is then restored to its maximum before the game-over penalty is
        /// applied to the character sheet.
        /// </summary>
        public void GameOverSelectContinue()
        {

            PlayerPosition.Position = Vector3.zero;
            nextPortalId = SessionManager.Instance.SessionData.LastPortalId;
            WorldController.Instance.LoadLevel(PlayerPosition.SceneId);
            WorldGuiManager.Instance.HideGameOver();
            // Reset player health
            SessionManager.Instance.SessionData.PlayerCharacterSheet.Health = SessionManager.Instance.SessionData.PlayerCharacterSheet.HealthMax;
            
            // Apply penalty
            Leveller.ApplyGameOverPenalty(SessionManager.Instance.SessionData.PlayerCharacterSheet);
            CameraFade.Fade(new Color(0,0,0,0), 0.5f, (() => { WorldState = WorldState.Gameplay; }));
        }
        
        /// <summary>
        /// Fades the music and screen, then loads the main menu and destroys this persistent
        /// controller so a fresh one is created on the next start.
        /// </summary>
        public void GameOverSelectBack()
        {
            AudioController.Instance.FadeOutSceneMusic(1);
            CameraFade.Fade(new Color(0, 0, 0), 1, (() =>
            {
                WorldController.Instance.LoadLevel((int)JMGameScene.MainMenu);
                Destroy(WorldController.Instance.gameObject);
            }));
        }

        /// <summary>
        /// Saves before leaving so progress up to the exit menu is kept, then runs the same
        /// teardown as the demo end.
        /// </summary>
        public void OnSelectExitMenuYes()
        {
            SessionManager.Instance.QuickSave();
            WorldGuiManager.HideExitMenu();
            EndDemo();
        }

        public void OnSelectExitMenuNo()
        {
            WorldGuiManager.HideExitMenu();
            WorldState = WorldState.Gameplay;
        }

        /// <summary>
        /// Disables the event system for exactly one frame and then re-enables it; the warning
        /// shows when no event system was assigned.
        /// </summary>
        private IEnumerator WaitForFrameToEnableEventSystem()
        {
            if (EventSystem != null)
            {
                Debug.Log("Disabled Event system");
                EventSystem.enabled = false;
            }

            yield return null;

            if (EventSystem != null)
            {
                Debug.Log("Renabled Event system");
                EventSystem.enabled = true;
            }
            else
            {
                Debug.LogWarning("Unable to renable Event system");
            }
        }

        /// <summary>
        /// Searches the scenery for the portal with a matching id and places the player at its
        /// spawn offset, converted into world space. Only the first match is used; if no portal
        /// matches, the player stays where the scene put them.
        /// </summary>
        public void MovePlayerToPortal(string portalId)
        {
            PortalBehaviour[] portals = SceneryTransform.GetComponentsInChildren<PortalBehaviour>();

            foreach (PortalBehaviour portalBehaviour in portals)
            {
                if (portalBehaviour.PortalId == portalId)
                {
                    PlayerTransform.position = portalBehaviour.transform.TransformPoint(portalBehaviour.PlayerSpawnPosition);
                    PlayerEntity.SetIdle();


                    // The portal can set starting ambient light; UseEndColor picks the end values
                    // of the light ramp instead of the start values.
                    if(portalBehaviour.StartingLight != null)
                    {
                            
                        //WORLD EFFECTS
                        if (portalBehaviour.UseEndColor)
                        {
                            RenderSettings.ambientLight = portalBehaviour.StartingLight.ToColor;
                            RenderSettings.ambientIntensity = portalBehaviour.StartingLight.ToIntensity;
                        }
                        else
                        {
                            RenderSettings.ambientLight = portalBehaviour.StartingLight.FromColor;
                            RenderSettings.ambientIntensity = portalBehaviour.StartingLight.FromIntensity;
                        }
                    }


                    //Setup fades - if there isn't an override, fade in at scene change
                    if (portalBehaviour.StartingEnvironmentalSFX != null)
                    {
                        // For vertical audio ramps the level is set directly to 0 or 100. Which
                        // one depends on the ramp direction and UseEndVolume: a bottom-is-min ramp
                        // with end volume gives 100, and a top-is-min ramp with end volume gives
                        // 0.
                        if (portalBehaviour.StartingEnvironmentalSFX.Direction == AmbientSFXLerperDirection.VertialBottomIsMin)
                        {
                            if (portalBehaviour.UseEndVolume)
                            {
                                AudioController.Instance.SetEnvironmentalFX(100);
                            }
                            else
                            {
                                AudioController.Instance.SetEnvironmentalFX(0);
                            }
                        }else if (portalBehaviour.StartingEnvironmentalSFX.Direction == AmbientSFXLerperDirection.VertialTopIsMin)
                        {
                            if (portalBehaviour.UseEndVolume)
                            {
                                AudioController.Instance.SetEnvironmentalFX(0);
                            }
                            else
                            {
                                AudioController.Instance.SetEnvironmentalFX(100);
                            }
                        }
                    }
                    else
                    {
                        // Without a starting audio setting, environmental audio fades in over
                        // FadeTime instead.
                        AudioController.Instance.FadeInEnvironmentalFX(FadeTime);
                    }

                    


                    // Doors linked to a spawn portal are shut at once and then opened after a
                    // delay, so the player appears to come through them.
                    if(portalBehaviour.AutomaticDoorBehaviour != null)
                    {
                        //For doors that activate on Spawn
                        portalBehaviour.AutomaticDoorBehaviour.InstantClose();
                        portalBehaviour.AutomaticDoorBehaviour.OpenDoorsWithDelay(1, false, true);
                    }

                    break;


                }
            }
        }

        /// <summary>
        /// Raises one OpenChestEvent for each chest recorded in the session as opened, so chests
        /// stay open when the map is reloaded.
        /// </summary>
        private void PrepareWorld()
        {
            //Reapply GameState to world objects
            foreach (CutsceneMeta chest in SessionManager.Instance.SessionData.OpenedChests)
            {
                //Raise an event to open this chest
                Raise(new OpenChestEvent(chest));
            }
        }


#region Scene Building

        /// <summary>
        /// Rounds every descendant's local position, including the root's own, to whole units. In
        /// debug builds it also warns about any transform whose scale is not one.
        /// </summary>
        private void snapObjects(GameObject gameObject)
        {
            Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();

            foreach (Transform t in transforms)
            {
                // Mathf.Round rounds halves to even, so a local position of (2.4, 1.5, 3.6)
                // becomes (2, 2, 4), while 2.5 rounds to 2.
                t.localPosition = new Vector3(Mathf.Round(t.localPosition.x), Mathf.Round(t.localPosition.y), Mathf.Round(t.localPosition.z));
                    
                if (Debug.isDebugBuild)
                {
                    if (t.localScale != Vector3.one)
                    {
                        Debug.LogWarning("Object does not have 1:1 scale", t);
                    }
                }
            }
        }
#endregion


        public void SetBattlesEnabled(bool status)
        {
            battleEnabled = status;
        }

        public bool GetBattlesEnabled()
        {
            return battleEnabled;
        }

        /// <summary>
        /// Fades to black, then starts loading the main menu and destroys the tilemap, the scenery,
        /// the player and this controller, so none of them carry into the menu.
        /// </summary>
        public void EndDemo()
        {
            CameraFade.Fade(new Color(0, 0, 0), 1, (() =>
            {
                SceneManager.LoadSceneAsync((int)JMGameScene.MainMenu);
                Destroy(TilemapTransform.gameObject);
                Destroy(SceneryTransform.gameObject);
                Destroy(PlayerEntity.gameObject);
                WorldController.Instance.DestroyMe();
                
            }));
        }

        /// <summary>
        /// Destroys the whole controller object, not just this component.
        /// </summary>
        public void DestroyMe()
        {
            Destroy(gameObject);
        }
    }
}
