/*
 * An asset identifying one cutscene by CutsceneId and DisplayName, with links to the scenes before
 * and after it.
 */
using Code.Game.Character;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene
{
    [CreateAssetMenu(menuName = "Jack Move/Cutscene/Cutscene Meta")]
    public class CutsceneMeta : JMScriptableObject
    {
        public string CutsceneId;
        public string DisplayName = "";
        public CutsceneMeta PreviousScene;
        public CutsceneMeta NextScene;
    }
}
