/*
 * Saves and loads a SaveFile as BSON, Newtonsoft's binary JSON, in a SaveFiles folder under
 * Unity's persistent data path.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;

namespace Code.Game.SaveSystem.SaveBackends
{
    public class DesktopBackend : SaveBackendInterface
    {
        public string GetSaveLocation()
        {
            return Path.Combine(Application.persistentDataPath, "SaveFiles");
        }

        public bool Save(SaveFile saveFile, string fileName)
        {
            string saveLocation = GetSaveLocation();

            if (!Directory.Exists(saveLocation))
            {
                Directory.CreateDirectory(saveLocation);
            }

            // FileMode.Create truncates any existing file, so each save fully replaces the one
            // before it.
            using (FileStream fs = File.Open(Path.Combine(GetSaveLocation(), fileName), FileMode.Create))
            using (BsonWriter writer = new BsonWriter(fs))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, saveFile);
            }
            
            // Always returns true; input/output or serializer errors come out as exceptions
            // instead.
            return true;
        }

        public SaveFile Load(string fileName)
        {
            var saveFilePath = Path.Combine(GetSaveLocation(), fileName);
            SaveFile saveFile = null;
            
            // A missing file gives null rather than an exception, so callers must check for null.
            if (File.Exists(saveFilePath))
            {
                using (FileStream fs = File.OpenRead(saveFilePath))
                using (BsonReader reader = new BsonReader(fs))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // The file must have been written by this backend; a text JSON file from the
                    // debug backend will not parse as BSON.
                    saveFile = serializer.Deserialize<SaveFile>(reader);
                }
            }

            return saveFile;
        }
    }
}
