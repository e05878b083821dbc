// A shop keeper as the maps hold one: an ItemShop on its trigger box, with the shop's stock and title id, and
// the keeper's sprite.
using Code.Game.Behaviours;
using Code.Game.ScriptableObjects.Shop;
using UnityEngine;

namespace Host
{
    internal static class ShopKeeper
    {
        public static ItemShop Create(Transform scenery, Vector3 position, string shopMeta, string title)
        {
            var shop = MapKit.Zone<ItemShop>("ShopKeeper", scenery, position, new Vector3(64, 16, 48));
            (shop.ShopMeta, shop.LocalisedTitleTextId) = (Build.Asset<ShopMeta>(shopMeta), title);
            Build.Add<SpriteRenderer>("Keeper", shop.transform).sprite = Build.Sprite("npc_shopkeeper");
            return shop;
        }
    }
}
