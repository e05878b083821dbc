/*
 * Groups the five sprites of one battle backdrop, from the sky down to the nearest layer.
 */
using UnityEngine;

namespace Code.Game.ScriptableObjects.Battle
{
    public class BattleBackdropSet : ScriptableObject
    {
        public Sprite Sky;
        public Sprite Background;
        public Sprite Far;
        public Sprite Mid;
        public Sprite Near;
    }
}
