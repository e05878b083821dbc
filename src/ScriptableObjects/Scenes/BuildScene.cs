/*
 * Serializable record of a scene's name, asset path and build index.
 */
using UnityEngine;

namespace Code.Game.ScriptableObjects.Scenes
{
    [System.Serializable]
    public class BuildScene
    {
        public string Name;
        public string Path;
        public int BuildIndex;
    }
}
