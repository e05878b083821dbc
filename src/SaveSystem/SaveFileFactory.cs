/*
 * Takes a snapshot of the live session as a new SaveFile. The character is copied through its
 * serializable form, cutscenes and chests are kept only as JmGuid strings, and the save time and
 * game version are stamped on.
 */
using System;
using System.Linq;
using Code.Game.Session;
using Code.Utils;

namespace Code.Game.SaveSystem
{
    public class SaveFileFactory
    {
        public static SaveFile CreateSaveFile(SessionData sessionData)
        {
            var saveFile = new SaveFile();
            
            saveFile.SerializableSessionData = new SaveItems.SerializableSessionData();
            saveFile.SerializableSessionData.SerializablePlayerCharacter = new SaveItems.SerializablePlayerCharacter();
            saveFile.SerializableSessionData.SerializablePlayerCharacter.Populate(sessionData.PlayerCharacterSheet);
            saveFile.SerializableSessionData.PlayerPosition = sessionData.PlayerPosition;
            // The cast truncates, so 125.9 seconds of play is stored as 125.
            saveFile.SerializableSessionData.TotalSecondsPlayTimeElapsed = (int) sessionData.PlayTimer.ElapsedTime.TotalSeconds;
            saveFile.SerializableSessionData.LastPortalId = sessionData.LastPortalId;
            saveFile.SerializableSessionData.CompletedCutscenes = sessionData.CompletedCutscenes.Select(csm => csm.JmGuid).ToList();
            saveFile.SerializableSessionData.OpenedChests = sessionData.OpenedChests.Select(csm => csm.JmGuid).ToList();

            // Stored in UTC, so the stamp does not depend on the player's time zone.
            saveFile.DateTime = DateTime.UtcNow;
            saveFile.GameVersion = SingletonMonoBehaviour<GameController>.Instance.GameSettings.Version;

            return saveFile;
        }
    }
}
