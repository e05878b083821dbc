/*
 * Serializable record of the scene id and world position where the player is placed, kept in
 * SessionData.PlayerPosition.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Code.Game.Session
{
    [Serializable]
    public class PlayerPosition
    {
        private Vector3 position = Vector3.zero;

        public string SceneId;

        /// <summary>
        /// VectorConverter handles the Vector3 when Newtonsoft.Json serialises the position.
        /// </summary>
        [JsonConverter(typeof(VectorConverter))]
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Sets the scene and the position together.
        /// </summary>
        public void SetPlayerPosition(string sceneId, Vector3 position)
        {
            SceneId = sceneId;
            this.position = position;
        }
    }
}
