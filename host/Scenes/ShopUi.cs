// The world shell's shop screen (ItemShopGuiManager). Minimal for now: the manager on its canvas; its panels
// come with the shop's issue.
using Code.Game.Gui;
using UnityEngine;

namespace Host
{
    internal static class ShopUi
    {
        public static ItemShopGuiManager Create(Transform parent) =>
            Build.Canvas("ItemShop", parent).gameObject.AddComponent<ItemShopGuiManager>();
    }
}
