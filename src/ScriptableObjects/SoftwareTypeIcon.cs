/*
 * Serializable pairing of a SoftwareType with the sprite and material used for its GUI list icon.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.ScriptableObjects
{
    [System.Serializable]
    public class SoftwareTypeIcon
    {
        public SoftwareType SoftwareType;
        public Sprite GuiIconListItem;
        public Material GuiIconMaterial;
    }
}
