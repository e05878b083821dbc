/*
 * Finds loaded assets of a type by their JmGuid and returns copies of them, so changes made while
 * restoring a save never touch the assets themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Utils;
using UnityEngine;

namespace Code.Game.SaveSystem
{
    public class ScriptableObjectLoader
    {
        public static ScriptableObject GetScriptableObjectByTypeAndGuid<T>(string guid) where T : JMScriptableObject
        {
            // Resources.FindObjectsOfTypeAll also finds loaded assets that are not in the current
            // scene; Instantiate then returns a separate copy, and a GUID with no asset gives null.
            var asset = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(i => i.JmGuid == guid);
            return asset == null ? null : Object.Instantiate(asset);
        }

        public static List<T> PopulateList<T>(List<string> guids) where T : JMScriptableObject
        {
            var populatedList = new List<T>();

            foreach (var guid in guids)
            {
                var scriptableObject = (T)GetScriptableObjectByTypeAndGuid<T>(guid);

                if (scriptableObject != null)
                {
                    populatedList.Add(scriptableObject);
                }
            }
            return populatedList;
        }
    }
}
