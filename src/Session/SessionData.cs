/*
 * Runtime state of one play session, kept as an asset template that SessionManager clones. It
 * holds the player's sheet, position, play timer, last portal id, and lists of completed cutscenes
 * and opened chests.
 */
using System;
using System.Collections.Generic;
using Code.Game.Cutscene;
using UnityEngine;

namespace Code.Game.Session
{
    [Serializable]
    [CreateAssetMenu(menuName = "Jack Move/Character/Session Data", order = 1)]
    public class SessionData : ScriptableObject
    {
        public Character.PlayerCharacter PlayerCharacterSheet;

        public PlayerPosition PlayerPosition = new PlayerPosition();
        public PlayTimer PlayTimer = new PlayTimer();
        public void InitialisePlayerTimer(int totalSeconds)
        {
            // Sets only the timer offset; counting begins when SessionManager.StartSession calls
            // Start.
            PlayTimer.ElapsedTime = TimeSpan.FromSeconds(totalSeconds);
        }
        public string LastPortalId = string.Empty;
        public List<CutsceneMeta> CompletedCutscenes = new List<CutsceneMeta>();
        public List<CutsceneMeta> OpenedChests = new List<CutsceneMeta>();
    }
}
