/*
 * Uses the same folder and interface as the BSON backend but writes indented plain-text JSON, so
 * save files can be read and edited by hand.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Code.Game.SaveSystem.SaveBackends
{
    public class DesktopBackendDebug : SaveBackendInterface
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

            // StreamWriter overwrites an existing file, so each save replaces the one before it.
            using (StreamWriter streamWriter = new StreamWriter(Path.Combine(GetSaveLocation(), fileName)))
            {
                JsonSerializer serializer = new JsonSerializer { Formatting = Formatting.Indented };
                serializer.Serialize(streamWriter, saveFile);
            }

            // Always returns true; failures come out as exceptions.
            return true;
        }

        public SaveFile Load(string fileName)
        {
            var saveFilePath = Path.Combine(GetSaveLocation(), fileName);
            SaveFile saveFile = null;
            
            // Returns null when the file does not exist.
            if (File.Exists(saveFilePath))
            {
                using (StreamReader sr = File.OpenText(saveFilePath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // Only text JSON parses here; a BSON file written by DesktopBackend will not.
                    saveFile = (SaveFile)serializer.Deserialize(sr, typeof(SaveFile));
                }
            }

            return saveFile;
        }
    }
}
