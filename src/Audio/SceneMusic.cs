/*
 * The music of one scene, or of every scene listed in SceneIds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Audio
{
    [Serializable]
    public class SceneMusic
    {
        public string SceneId;
        public List<string> SceneIds = new List<string>();
        public AudioClip AudioClip;
    }
}
