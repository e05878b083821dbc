/*
 * Empty asset type that only provides an asset-menu entry.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Character.Items
{
    [CreateAssetMenu(menuName = "Jack Move/Quest Item/Chest Item", order = 1)]
    public class ChestItem : ScriptableObject
    {
    }
}
