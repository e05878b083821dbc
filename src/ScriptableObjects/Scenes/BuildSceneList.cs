/*
 * Asset holding a list of BuildScene records for local scenes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.ScriptableObjects.Scenes
{
    public class BuildSceneList : ScriptableObject
    {
        public List<BuildScene> LocalScenes;
    }
}
