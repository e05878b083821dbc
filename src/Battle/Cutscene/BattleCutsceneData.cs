/*
 * Asset, created from the editor menu, that holds a battle cutscene's ordered list of frames.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Battle.Cutscene
{
    [CreateAssetMenu(menuName = "Jack Move/Battle Cutscene/BattleCutsceneData")]
    public class BattleCutsceneData : ScriptableObject
    {
        public List<BattleCutsceneFrame> CutsceneFrames = new List<BattleCutsceneFrame>();
    }
}
