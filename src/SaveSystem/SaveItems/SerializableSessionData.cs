/*
 * Serializable root of the session: the character, position, whole seconds played, last portal,
 * and completed cutscenes and opened chests as JmGuid lists.
 */
using System;
using System.Collections.Generic;
using Code.Game.Session;

namespace Code.Game.SaveSystem.SaveItems
{
    [Serializable]
    public class SerializableSessionData
    {
        public SerializablePlayerCharacter SerializablePlayerCharacter;

        public PlayerPosition PlayerPosition;

        public int TotalSecondsPlayTimeElapsed;
        public string LastPortalId = String.Empty;
        public List<string> CompletedCutscenes = new List<string>();
        public List<string> OpenedChests = new List<string>();
    }
}
