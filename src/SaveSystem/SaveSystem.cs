/*
 * Entry point for the autosave. Saving turns session data into a SaveFile and hands it to a
 * backend, and loading reads it back; both use the same file name.
 */
using Code.Game.SaveSystem.SaveBackends;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;

namespace Code.Game.SaveSystem
{
    public class SaveSystem : MonoBehaviour
    {
        public const string AUTOSAVE_FILENAME = "autosave.jams";
        public const string AUTOSAVE_FILENAME_PRODUCTION = "autosave.bin.jams";

        /// <summary>
        /// Creates a new backend on every call; a backend holds no state between calls.
        /// </summary>
        public SaveBackendInterface GetBackend()
        {
            // Change function for different systems on need
            return new DesktopBackend();
        }

        public SaveFile LoadLastAutoSave()
        {
            // Returns null when no autosave file exists yet.
            return GetBackend().Load(GetSaveFileName());
        }

        public void SaveAutoSave(SessionData sessionData)
        {
            var saveFile = SaveFileFactory.CreateSaveFile(sessionData);
            GetBackend().Save(saveFile, GetSaveFileName());
        }

        public string GetSaveFileName()
        {
            return AUTOSAVE_FILENAME_PRODUCTION;
        }
    }
}
