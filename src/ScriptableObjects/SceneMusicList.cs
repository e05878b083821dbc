/*
 * Asset holding an editable list of SceneMusic entries.
 */
using System.Collections.Generic;
using Code.Game.Audio;
using UnityEngine;

namespace Code.Game.ScriptableObjects
{
    public class SceneMusicList : ScriptableObject
    {
        public List<SceneMusic> SceneMusic = new List<SceneMusic>();
    }
}
