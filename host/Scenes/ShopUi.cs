// The world shell's shop screen (ItemShopGuiManager), which a shop keeper (ItemShop) opens: the shop's title and
// the player's money, the category and item lists, the item, software and hardware panels, the purchase panel,
// the help prompts, and the two list prefabs with the EventTriggers their prefab files hold, wired as in the editor.
using System.Linq;
using Code.Game.Battle.StatusEffects;
using Code.Game.Behaviours;
using Code.Game.Gui;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Gui.Widgets.Shop;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the shop screen. Labelled, Stat and StatusIcons are internal because the pause menu's
    /// tabs reuse them.
    /// </summary>
    internal static class ShopUi
    {
        public static ItemShopGuiManager Create(Transform parent)
        {
            var shop = Build.Canvas("ItemShop", parent).gameObject.AddComponent<ItemShopGuiManager>();
            // Every shop widget is parented under this one Panel image.
            var t = Build.Image("Panel", shop.transform, "shop_panel").transform;
            shop.ShopNameText = Build.Text("Title", t);
            shop.MoneyText = Build.Text("Money", t);
            shop.CategoryContainer = Build.Ui("Categories", t);
            shop.ItemListContent = Build.Ui("Items", t);

            // The item and software info panels are siblings under the same panel.
            var item = shop.ItemInfoPanel = Build.Ui("ItemInfo", t).AddComponent<ItemInfoPanel>();
            item.Description = Build.Text("Description", item.transform);
            // Stock is labelled "Owned", like the purchase panel's InStockText.
            item.Stock = Labelled("Stock", item.transform, "Owned");
            var software = shop.SoftwareInfoPanel = Build.Ui("SoftwareInfo", t).AddComponent<SoftwareInfoPanel>();
            software.Name = Build.Text("Name", software.transform);
            software.RamCost = Labelled("Ram", software.transform, "RAM");
            software.ManaCost = Labelled("Mana", software.transform, "MP");
            software.Description = Build.Text("Description", software.transform);
            shop.HardwareEffectsPanel = HardwareEffects(t);

            // Help must be set before Purchase runs, because Purchase reads
            // shop.HelpTextContainer.gameObject, and a null field there throws a
            // NullReferenceException.
            shop.HelpTextContainer = Help("Help", t);
            shop.PurchasePanel = Purchase(t, shop);
            // The builders are passed as method groups, so the registered factories are
            // CategoryOption and ItemListItem themselves.
            shop.ShopCategoryOptionPrefab = Prefab("ShopCategoryOption", CategoryOption);
            shop.ShopItemListItemPrefab = Prefab("ShopItemListItem", ItemListItem);
            return shop;
        }

        private static GameObject Prefab(string name, System.Func<GameObject> build)
        {
            Engine.RegisterPrefab(name, build);
            return Engine.GetPrefab(name);
        }

        // A value with its label before it.
        internal static Text Labelled(string name, Transform parent, string label)
        {
            // The label is a separate Text named name plus "Label" ("Stock" gives "StockLabel");
            // only the value Text is returned, so no field ever holds the label.
            Build.Text(name + "Label", parent, label);
            return Build.Text(name, parent);
        }

        // The prompts of the confirm, cancel and arrow keys.
        private static HelpTextContainer Help(string name, Transform parent)
        {
            // This builder runs twice, once for the main shop and once for the purchase panel,
            // each with its own six prompts.
            var help = Build.Ui(name, parent).AddComponent<HelpTextContainer>();
            HelpText Prompt(string key)
            {
                var h = Build.Ui(key, help.transform).AddComponent<HelpText>();
                h.Text = Build.Text("Text", h.transform);
                return h;
            }
            (help.ConfirmHelpText, help.CancelHelpText) = (Prompt("Confirm"), Prompt("Cancel"));
            (help.UpHelpText, help.DownHelpText, help.LeftHelpText, help.RightHelpText) = (Prompt("Up"), Prompt("Down"), Prompt("Left"), Prompt("Right"));
            return help;
        }

        internal static UpdatableStat Stat(string name, Transform parent, string label)
        {
            var s = Build.Ui(name, parent).AddComponent<UpdatableStat>();
            // Through Labelled, the original value's object is named "Value" and its label
            // "ValueLabel", which shows the stat label such as "RAM".
            s.OriginalValueText = Labelled("Value", s.transform, label);
            s.PlusImage = Build.Image("Plus", s.transform, "stat_plus");
            s.MinusImage = Build.Image("Minus", s.transform, "stat_minus");
            s.NewValueText = Build.Text("NewValue", s.transform);
            (s.NormalMaterial, s.PlusMaterial, s.MinusMaterial) = (Engine.Art<Material>("text_normal"), Engine.Art<Material>("text_plus"), Engine.Art<Material>("text_minus"));
            return s;
        }

        // The deck's stats with the hardware added, and the icons of the status effects it brings.
        private static HardwareEffectsPanel HardwareEffects(Transform parent)
        {
            var h = Build.Ui("HardwareEffects", parent).AddComponent<HardwareEffectsPanel>();
            // All eight stat rows go under AnimationContainer, while abilities and status icons
            // sit beside it.
            h.AnimationContainer = Build.Ui("Stats", h.transform);
            var s = h.AnimationContainer.transform;
            (h.RamStat, h.AttackStat, h.AttackPercentStat, h.DefenseStat) = (Stat("Ram", s, "RAM"), Stat("Attack", s, "ATK"), Stat("AttackPercent", s, "ATK %"), Stat("Defense", s, "DEF"));
            (h.DefensePercentStat, h.MagicAttackStat, h.MagicDefenseStat, h.MagicDefensePercentStat) =
                (Stat("DefensePercent", s, "DEF %"), Stat("MagicAttack", s, "M.ATK"), Stat("MagicDefense", s, "M.DEF"), Stat("MagicDefensePercent", s, "M.DEF %"));
            h.AbilityList = Build.Ui("Abilities", h.transform);
            h.StatusEffectList = StatusIcons(h.transform);
            return h;
        }

        // One hidden icon a status effect type, which the hardware's effects turn on.
        internal static GameObject StatusIcons(Transform parent)
        {
            var list = Build.Ui("StatusEffects", parent);
            // Every StatusEffectType value except None gets one icon, so adding an enum member
            // adds an icon with no change here.
            foreach (var type in System.Enum.GetValues(typeof(StatusEffectType)).Cast<StatusEffectType>().Where(e => e != StatusEffectType.None))
            {
                // The sprite name is "status_" plus the lowercased member name; ToLowerInvariant
                // keeps that casing the same in every culture.
                var icon = Build.Image(type.ToString(), list.transform, "status_" + type.ToString().ToLowerInvariant(), null, false);
                icon.gameObject.AddComponent<StatusEffectIcon>().StatusEffectType = type;
                // Each icon carries the StatusEffectIcon told its type and an Animator with the
                // StatusIcon controller.
                icon.gameObject.AddComponent<Animator>().runtimeAnimatorController = Engine.Art<RuntimeAnimatorController>("StatusIcon");
            }
            return list;
        }

        // The quantity between its arrows (submit asks to confirm, cancel drops the purchase), the cost, the money
        // left, and OK and Cancel, whose OK buys and then refreshes the list's purchasable marks.
        private static PurchasePanel Purchase(Transform parent, ItemShopGuiManager shop)
        {
            var p = Build.Image("PurchasePanel", parent, "purchase_panel").gameObject.AddComponent<PurchasePanel>();
            var t = p.transform;
            p.ItemLabel = Build.Text("Item", t);
            p.InStockText = Labelled("Stock", t, "Owned");
            var q = p.QuantitySelectable = Build.Ui("Quantity", t).AddComponent<Selectable>();
            // Navigation None means directional input never moves selection off the quantity.
            q.navigation = new Navigation { mode = Navigation.Mode.None };
            (p.LeftArrow, p.DecrementAnimator) = Arrow("Decrement", q.transform, "arrow_left");
            p.QuantityText = Build.Text("Value", q.transform);
            (p.RightArrow, p.IncrementAnimator) = Arrow("Increment", q.transform, "arrow_right");
            Build.Trigger(q.gameObject, EventTriggerType.Submit, p, nameof(PurchasePanel.AskToConfirmPurchase));
            // Cancel on the quantity calls Hide, while Cancel on OK or Cancel below calls
            // CancelConfirm.
            Build.Trigger(q.gameObject, EventTriggerType.Cancel, p, nameof(PurchasePanel.Hide));
            p.CostText = Labelled("Cost", t, "Cost");
            // The money left uses the same plus/minus stat row as the hardware stats.
            p.RemaningStat = Stat("MoneyLeft", t, "Money left");
            p.HelpTextContainer = Help("PurchaseHelp", t);

            p.ConfirmCancelContainer = Build.Ui("ConfirmCancel", t);
            var ok = Build.Button("Ok", p.ConfirmCancelContainer.transform, "OK", p, nameof(PurchasePanel.ConfirmPurchase));
            Build.OnClick(ok, shop, nameof(ItemShopGuiManager.UpdateShopItemListPuchasableStates));
            var cancel = Build.Button("Cancel", p.ConfirmCancelContainer.transform, "Cancel", p, nameof(PurchasePanel.CancelConfirm));
            // OK and Cancel lead only to each other, right and left, so focus cannot leave the
            // confirm pair.
            ok.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnRight = cancel };
            cancel.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = ok };
            // Both confirm buttons answer the Cancel key as well.
            Build.Trigger(ok.gameObject, EventTriggerType.Cancel, p, nameof(PurchasePanel.CancelConfirm));
            Build.Trigger(cancel.gameObject, EventTriggerType.Cancel, p, nameof(PurchasePanel.CancelConfirm));
            (p.OkButton, p.CancelButton) = (ok, cancel);
            // The purchase panel keeps the main shop's help object.
            p.MainShopHelpContainer = shop.HelpTextContainer.gameObject;
            return p;
        }

        /// <summary>
        /// Returns the arrow image and the AnimatedBehaviour on the same object, whose Animator
        /// runs the ShopArrow controller.
        /// </summary>
        private static (Image, AnimatedBehaviour) Arrow(string name, Transform parent, string sprite)
        {
            var arrow = Build.Image(name, parent, sprite);
            arrow.gameObject.AddComponent<Animator>().runtimeAnimatorController = Engine.Art<RuntimeAnimatorController>("ShopArrow");
            return (arrow, arrow.gameObject.AddComponent<AnimatedBehaviour>());
        }

        private static GameObject CategoryOption()
        {
            var option = Build.Image("ShopCategoryOption", null, "shop_category");
            option.gameObject.AddComponent<Button>();
            // The category option's EventTrigger is added with no entries.
            option.gameObject.AddComponent<EventTrigger>();
            option.gameObject.AddComponent<ShopCategoryListItem>().Title = Build.Text("Title", option.transform);
            return option.gameObject;
        }

        // A row whose animator's Disabled states show it greyed out; its select shows the item's panel.
        private static GameObject ItemListItem()
        {
            var row = Build.Image("ShopItemListItem", null, "shop_row");
            row.gameObject.AddComponent<Button>();
            // The row animator's controller comes from RowController.
            row.gameObject.AddComponent<Animator>().runtimeAnimatorController = RowController();
            var item = row.gameObject.AddComponent<ShopItemListItem>();
            item.Name = Build.Text("Name", row.transform);
            item.ImageContainer = Build.Ui("IconContainer", row.transform);
            item.Icon = Build.Image("Icon", item.ImageContainer.transform);
            item.RamCost = Build.Text("Cost", row.transform);
            Build.Trigger(row.gameObject, EventTriggerType.Select, item, nameof(ShopItemListItem.OnSelect));
            return row.gameObject;
        }

        /// <summary>
        /// The ShopItem controller is shared; once it has states it is returned unchanged, so
        /// building more rows never appends states or parameters a second time.
        /// </summary>
        private static RuntimeAnimatorController RowController()
        {
            var c = Engine.Art<RuntimeAnimatorController>("ShopItem");
            if (c.States.Count > 0) return c;
            var names = new[] { "Normal", "Highlighted", "Pressed", "Disabled", "DisabledHighlighted" };
            // Each of the five names becomes a trigger parameter and a state, both in the same
            // order.
            c.Parameters = names.Select(n => new AnimatorControllerParameter { name = n, type = AnimatorControllerParameterType.Trigger }).ToList();
            c.States = names.Select(n => new RuntimeAnimatorController.State { name = n }).ToList();
            // Indices follow names: 0 is Normal, 3 is Disabled and 4 is DisabledHighlighted. The
            // last two share the disabled sprite, and Highlighted and Pressed get no sprite curve.
            c.States[0].curves.Add(("", "sprite", Build.Sprite("shop_row")));
            c.States[3].curves.Add(("", "sprite", Build.Sprite("shop_row_disabled")));
            c.States[4].curves.Add(("", "sprite", Build.Sprite("shop_row_disabled")));
            return c;
        }
    }
}
