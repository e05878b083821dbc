/*
 * Persistent singleton that owns the current SessionData and decides how a play session begins.
 * When the world reports it has bootstrapped, a SessionData that already exists, such as one
 * loaded from a save in the menu, is started directly. Otherwise a new session is built from the
 * settings' player sheet, or in the editor from the debug sheet or the last autosave. Starting
 * runs the play timer and asks WorldController to load the level at the stored player position.
 */
using Code.Events;
using Code.Events.EventTypes.World;
using Code.Game.Character;
using Code.Game.SaveSystem;
using Code.Game.ScriptableObjects;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Code.Game.Session
{
    public class SessionManager : SingletonMonoBehaviour<SessionManager>
    {
        public SessionData SessionData;
        public SaveSystem.SaveSystem SaveSystem;
        public string CurrentLocation = string.Empty;
    
        private void Start()
        {
            // Keeps the manager alive across scene loads. LoadSave depends on this when it loads
            // the world scene from the menu and expects SessionData to survive.
            DontDestroyOnLoad(this);
            AddListener<WorldBootstrappedEvent>(OnWorldBootstrapped);
        }
        
        public void OnWorldBootstrapped(WorldBootstrappedEvent worldBootstrappedEvent)
        {
            // A session prepared before the world scene loaded takes priority over building a new
            // one.
            if (SessionData != null)
            {
                StartSession();
                return;
            }

            JMSettings gameSettings = GameController.Instance.GameSettings;
            string initialMap = getInitialMap(gameSettings);
            // Editor only, with a debug sheet assigned: StartFromAutoSave hands over to
            // LoadSave(true), which starts the session itself, hence the early return.
            if (Application.isEditor && gameSettings.DebugPlayerCharacterSheet != null)
            {
                if (gameSettings.StartFromAutoSave)
                {
                    LoadSave(true);
                    return;
                } else
                {
                    SetupNewSession(gameSettings.DebugPlayerCharacterSheet, initialMap);
                }
            } else
            {
                SetupNewSession(gameSettings.PlayerCharacterSheet, initialMap);
            }

            StartSession();
        }

        public void SetupNewSession(PlayerCharacter playerCharacter, string initialMap)
        {
            JMSettings gameSettings = GameController.Instance.GameSettings;
            if (Application.isEditor && gameSettings.DebugSessionData != null)
            {
                SessionData = Instantiate(gameSettings.DebugSessionData);
            } else
            {
                SessionData = Instantiate(gameSettings.SessionData);
            }
            // The player sheet and the session template are both clones, so runtime changes land
            // on the copies instead of the configured assets. Init runs on the clone.
            SessionData.PlayerCharacterSheet = Instantiate(playerCharacter);
            SessionData.PlayerCharacterSheet.Init();
            SessionData.PlayerPosition.SceneId = initialMap;
        }

        //From menu loading
        public void LoadSave(SaveFile saveFile)
        {
            SessionData = SessionDataFactory.CreateSessionData(saveFile.SerializableSessionData);

            if( WorldController.Instance == null)
            {
                // we are in the menu for sure
                // just this refers to storing the current settings ready for when we reload the level
                SceneManager.LoadScene((int)WorldScenes.World);
                // In the menu there is no WorldController, so the world scene is loaded by build
                // index. The SessionData set here is then picked up by the SessionData != null
                // branch of OnWorldBootstrapped.
                return;
            }
            WorldController.Instance.LoadLevel(SessionData.PlayerPosition, null);
        }

        //From the middle of the game loading
        public void LoadSave(bool useLastAutoSave = false)
        { 
            // Does nothing when called with false.
            if (useLastAutoSave == true)
            {
                SessionData = SessionDataFactory.CreateSessionData(SaveSystem.LoadLastAutoSave().SerializableSessionData);

                if (WorldController.Instance == null)
                {
                    // we are in the menu for sure
                    // just this refers to storing the current settings ready for when we reload the level
                    SceneManager.LoadScene((int)WorldScenes.World);
                    return;
                }
                StartSession();
            }
        }

        public void StartSession()
        {
            // StartSession has no null checks, so SessionData and WorldController.Instance must
            // both be set.
            SessionData.PlayTimer.Start();
            WorldController.Instance.LoadLevel(SessionData.PlayerPosition, null);
        }

        public void QuickSave()
        {
            SaveSystem.SaveAutoSave(SessionData);
        }

        private string getInitialMap(JMSettings gameSettings)
        {
            // Debug.isDebugBuild is true in the editor. The editor therefore always gets
            // EditorInitialMap, a development player build gets DebugInitialMap, and a release
            // build gets ProductionInitialMap.
            if (Debug.isDebugBuild)
            {
                if (Application.isEditor)
                {
                    return gameSettings.EditorInitialMap;
                }
                return gameSettings.DebugInitialMap;
            }
            return gameSettings.ProductionInitialMap;
        }
    }
}
