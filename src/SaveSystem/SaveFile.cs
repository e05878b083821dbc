/*
 * The root object written to disk: the session snapshot, plus when and under which game version it
 * was saved.
 */
using System;
using Code.Game.SaveSystem.SaveItems;

namespace Code.Game.SaveSystem
{
    [Serializable]
    public class SaveFile
    {
        public SerializableSessionData SerializableSessionData;
        
        // Meta data
        public DateTime DateTime;
        public string GameVersion;
    }
}
