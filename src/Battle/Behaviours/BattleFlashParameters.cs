/*
 * Asset data for one screen flash. BattleDamage.DoFlash passes these values in a
 * BattleCameraFlashEvent to BattleFlash, and the defaults match DoFlash's own.
 */
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    [CreateAssetMenu(menuName = "Jack Move/Battle/Battle Flash Parameters")]
    public class BattleFlashParameters : ScriptableObject
    {
        public float Duration = .1f;
        public int Flashes = 1;
        public Color Color = Color.white;
    }
}
