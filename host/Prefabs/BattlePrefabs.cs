// The prefabs of the battle screen, built as their prefab files hold them: the six that BattleGuiManager
// instantiates (software button, enemy select button, item button, status effect icons, select icon, stat
// text), the turn order icon, the bonus move input and its particles, the software XP panel, the install
// panel's software entry, the action effects that software and items name (FxHit, FxZap, FxHeal, FxBuff,
// FxScan), and the animator controllers they share.
using System.Linq;
using Code.Game.Battle.BonusInput;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.StatusEffects;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Input;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the battle prefabs in code: the factories registered here give back fresh objects,
    /// and the public builders are also used directly by the battle scene and the enemy prefabs.
    /// </summary>
    internal static class BattlePrefabs
    {
        /// <summary>
        /// The trigger parameters of the BattleActor controller. They are the states listed for it
        /// in Controller plus Idle.
        /// </summary>
        private static readonly string[] ActorTriggers =
        {
            "Idle", "IdleLowHealth", "TakeDamage", "MoveWindup", "MoveTowardsTarget", "MoveBack", "Attack", "PostAttackIdle",
            "Dodge", "Defending", "Heal", "IntraveneCharge", "ShockwaveCharge", "Cyberware_Attack_01", "Electroniware_Attack_01",
            "Victory", "Death", "BrainDoubleAttack", "ArmsDoubleAttack", "BrainShake"
        };

        /// <summary>
        /// The names used here are the keys BattleScene.Create passes to Engine.GetPrefab, so a
        /// renamed key must change in both places. Factories are registered, not built objects.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterPrefab("SoftwareButton", SoftwareButton);
            Engine.RegisterPrefab("EnemySelectButton", EnemySelectButton);
            Engine.RegisterPrefab("ItemButton", ItemButton);
            // StatusEffectIcons returns the component, so the lambda unwraps it to its GameObject.
            // With a null parent it is made as a root object.
            Engine.RegisterPrefab("StatusEffectIcons", () => StatusEffectIcons("StatusEffectIcons", null).gameObject);
            Engine.RegisterPrefab("SelectIcon", SelectIcon);
            Engine.RegisterPrefab("StatText", StatText);
            Engine.RegisterPrefab("TurnOrderIcon", TurnOrderIcon);
            Engine.RegisterPrefab("BonusInput", BonusInput);
            Engine.RegisterPrefab("BonusParticles", () => Build.Ui("BonusParticles", null).AddComponent<ParticleSystem>().gameObject);
            Engine.RegisterPrefab("SoftwareXPPanel", SoftwareXPPanel);
            Engine.RegisterPrefab("SoftwareListItem", SoftwareListItem);
            // The foreach variable is a fresh variable on each pass, so each lambda keeps its own
            // name. "Hit" registers "FxHit", whose root is "FxHit" and whose sprite is "fx_hit".
            foreach (var fx in new[] { "Hit", "Zap", "Heal", "Buff", "Scan" }) Engine.RegisterPrefab("Fx" + fx, () => Effect(fx));
        }

        /// <summary>An Animator with the named controller: its trigger parameters and states (the first the default;
        /// a state's length in seconds and its animation events, with their float parameters).</summary>
        public static Animator Anim(GameObject go, string controller)
        {
            // An Animator already on the object is reused, so calling Anim again only swaps its
            // controller.
            var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controller(controller);
            return animator;
        }

        public static RuntimeAnimatorController Controller(string controller)
        {
            var c = Engine.Art<RuntimeAnimatorController>(controller);
            // Only a controller with no parameters is filled in. One that already has parameters
            // is returned unchanged, so its triggers and states are never added twice.
            if (c.Parameters.Count == 0)
            {
                // Each name maps to its trigger names and "state:seconds" entries. Any other name,
                // such as "Button" or "Icon", gets the selectable transition triggers plus Show
                // and Hide, and no states.
                var (triggers, states) = controller switch
                {
                    "BattleActor" => (ActorTriggers, new[] { "Idle:0", "MoveWindup:0.2", "MoveTowardsTarget:0.3", "MoveBack:0.3", "Attack:0.4",
                        "TakeDamage:0.3", "Dodge:0.2", "Heal:0.5", "IntraveneCharge:0.6", "ShockwaveCharge:0.6", "Cyberware_Attack_01:0.5",
                        "Electroniware_Attack_01:0.5", "Victory:1", "Death:1", "BrainDoubleAttack:0.6", "ArmsDoubleAttack:0.6", "BrainShake:0.5",
                        "PostAttackIdle:0", "Defending:0", "IdleLowHealth:0" }),
                    "Intro" => (new[] { "StartBattle" }, new[] { "Idle:0", "StartBattle:0.8" }),
                    "Dialog" => (new[] { "Show", "Hide" }, new[] { "Hidden:0", "Show:0.25", "Hide:0.25" }),
                    "Fx" => (new[] { "Play" }, new[] { "Idle:0", "Play:0.4" }),
                    "BonusTimer" => (new[] { "Go" }, new[] { "Timer:1.5" }),
                    "BonusPanel" => (new[] { "BonusInputNormal", "BonusInputSuccess", "BonusInputFail" },
                        new[] { "BonusInputNormal:0", "BonusInputSuccess:0.5", "BonusInputFail:0.5" }),
                    _ => (new[] { "Normal", "Highlighted", "Pressed", "Disabled", "DisabledHighlighted", "Show", "Hide" }, new string[0]),
                };
                c.Parameters = triggers.Select(t => new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger }).ToList();
                // Each entry is split on the colon, so "Attack:0.4" becomes a state named Attack
                // that lasts 0.4 seconds.
                c.States = states.Select(s => s.Split(':')).Select(s => new RuntimeAnimatorController.State { name = s[0], length = float.Parse(s[1]) }).ToList();
                // The BonusTimer's only state, Timer (1.5 s), gets EnableInput at 0.3 s and
                // DisableInput at 1.4 s, leaving 1.1 s of input. Each tuple is (time, event, float
                // argument).
                if (controller == "BonusTimer") c.States[0].events.AddRange(new[] { (0.3f, "EnableInput", 0f), (1.4f, "DisableInput", 0f) });
                // States[1] is StartBattle, 0.8 s long, so HideStatusText fires at its very end.
                if (controller == "Intro") c.States[1].events.Add((0.8f, "HideStatusText", 0f));
                // States[1] is Play (0.4 s). Both events fire at 0.1 s, and the shake carries its
                // size as the float argument.
                if (controller == "Fx") c.States[1].events.AddRange(new[] { (0.1f, "DoShake", 3f), (0.1f, "DoFlash", 0f) }); // a shake of 3 px
            }
            return c;
        }

        /// <summary>A selectable list entry as the battle lists have them: a button with an Animator and an EventTrigger.</summary>
        public static Button Entry(string name, Transform parent, string label)
        {
            // No target is passed, so the button starts with no OnClick calls. The EventTrigger
            // starts empty; Build.Trigger reuses it later, for example for the menu's Select
            // calls. "Button" falls to the default branch in Controller.
            var b = Build.Button(name, parent, label);
            Anim(b.gameObject, "Button");
            b.gameObject.AddComponent<EventTrigger>();
            return b;
        }

        private static GameObject SoftwareButton()
        {
            var b = Entry("SoftwareButton", null, "");
            var a = b.gameObject.AddComponent<ButtonAction>();
            // This finds the label because Build.Button made it first. Creating Mana before that
            // line would let GetComponentInChildren return the wrong Text.
            a.NameText = b.GetComponentInChildren<Text>();
            a.ManaText = Build.Text("Mana", b.transform);
            a.SoftwareIcon = Build.Image("Icon", b.transform);
            b.gameObject.AddComponent<InfoText>();
            return b.gameObject;
        }

        private static GameObject SoftwareListItem()
        {
            var b = Entry("SoftwareListItem", null, "");
            var item = b.gameObject.AddComponent<CurrentSoftwareSelectable>();
            // The same ordering rule as in SoftwareButton applies: the label must be found before
            // the Ram text is made.
            item.Name = b.GetComponentInChildren<Text>();
            item.RamCost = Build.Text("Ram", b.transform);
            b.gameObject.AddComponent<SoftwareSelectableIcons>().SoftwareIcon = Build.Image("Icon", b.transform);
            return b.gameObject;
        }

        /// <summary>
        /// A bare entry: name and label come from whatever instantiates it, with no extra component
        /// here.
        /// </summary>
        private static GameObject EnemySelectButton() => Entry("EnemySelectButton", null, "").gameObject;

        private static GameObject ItemButton()
        {
            var b = Entry("ItemButton", null, "");
            b.gameObject.AddComponent<GuiSounds>();
            var item = b.gameObject.AddComponent<ItemSelectable>();
            item.Name = b.GetComponentInChildren<Text>();
            item.Quantity = Build.Text("Quantity", b.transform);
            b.gameObject.AddComponent<SoftwareSelectableIcons>().SoftwareIcon = Build.Image("Icon", b.transform);
            return b.gameObject;
        }

        /// <summary>A row of status effect icons, one (hidden) icon a status effect type.</summary>
        public static StatusEffectIcons StatusEffectIcons(string name, Transform parent)
        {
            var row = Build.Ui(name, parent).AddComponent<StatusEffectIcons>();
            row.Icons = Build.Ui("Icons", row.transform, false);
            row.Icons.AddComponent<GridLayoutGroup>();
            // Each status effect type except None gets one icon, named after the type, with the
            // sprite "status_" plus the lowercased name. The Icons container and every icon start
            // inactive.
            foreach (StatusEffectType type in System.Enum.GetValues(typeof(StatusEffectType)))
            {
                if (type == StatusEffectType.None) continue;
                var icon = Build.Image(type.ToString(), row.Icons.transform, "status_" + type.ToString().ToLowerInvariant(), null, false);
                icon.gameObject.AddComponent<StatusEffectIcon>().StatusEffectType = type;
                Anim(icon.gameObject, "Icon");
            }
            return row;
        }

        private static GameObject SelectIcon()
        {
            var icon = Build.Image("SelectIcon", null, "select_cursor");
            icon.gameObject.AddComponent<FollowActorCenterPoint>();
            return icon.gameObject;
        }

        private static GameObject StatText()
        {
            var text = Build.Text("StatText", null);
            // The StatText component points at the Text on its own object, not at a child.
            text.gameObject.AddComponent<StatText>().Text = text;
            return text.gameObject;
        }

        private static GameObject TurnOrderIcon()
        {
            var image = Build.Image("TurnOrderIcon", null, "turn_order_icon");
            Anim(image.gameObject, "Icon");
            // The turn order icon's name label is a child Text. The icon itself uses the "Icon"
            // controller.
            image.gameObject.AddComponent<TurnOrderIcon>().Text = Build.Text("Name", image.transform);
            return image.gameObject;
        }

        private static GameObject BonusInput()
        {
            var item = Build.Ui("BonusInput", null).AddComponent<BonusInputItem>();
            item.ImagesContainer = Build.Ui("Images", item.transform);
            item.BorderImage = Build.Image("Border", item.ImagesContainer.transform, "bonus_input_border");
            var key = Build.Image("Key", item.ImagesContainer.transform);
            // The key image is handed to ReplaceInputSprite as the Action key. The Border and Key
            // images both sit under the Images container.
            item.ReplaceInputSprite = key.gameObject.AddComponent<ReplaceInputSprite>();
            (item.ReplaceInputSprite.Image, item.ReplaceInputSprite.InputKeyType) = (key, InputKeyType.Action);
            item.ParticleSystem = item.gameObject.AddComponent<ParticleSystem>();
            item.SuccessClip = Build.Clip("sfx_bonus_hit");
            item.FailClip = Build.Clip("sfx_bonus_miss");
            // The Timer child carries the BonusTimer Animator, whose events are EnableInput and
            // DisableInput. Its BonusAnimation, on that same object, links back to the item.
            var timer = Build.Ui("Timer", item.transform);
            item.Animator = Anim(timer, "BonusTimer");
            timer.AddComponent<BonusAnimation>().BonusInputItem = item;
            return item.gameObject;
        }

        /// <summary>An experience panel: name, level, XP text and slider, and with stats the six stats of a level.</summary>
        public static T XPPanel<T>(string name, Transform parent, bool stats) where T : GenericXPPanel
        {
            var panel = Build.Ui(name, parent).AddComponent<T>();
            panel.NameText = Build.Text("Name", panel.transform);
            panel.LevelText = Build.Text("Level", panel.transform);
            panel.XPText = Build.Text("XP", panel.transform);
            panel.XPSlider = Build.Ui("XPSlider", panel.transform).AddComponent<Slider>();
            // With stats false the panel stops after the slider. The software XP panel is built
            // this way, while the results' player panel also gets money and the six stats.
            if (!stats) return panel;
            panel.MoneyText = Build.Text("Money", panel.transform);
            // The stats are built in this order: strength, vitality, spirit, dexterity, magic,
            // luck. Labels are "Str" through "Luck".
            var s = panel.LevelStatsPanel = Build.Ui("Stats", panel.transform).AddComponent<LevelStatsPanel>();
            (s.StrengthItem, s.VitalityItem, s.SpiritItem, s.DexterityItem, s.MagicItem, s.LuckItem) =
                (Stat("Str", s), Stat("Vit", s), Stat("Spi", s), Stat("Dex", s), Stat("Mag", s), Stat("Luck", s));
            return panel;
        }

        private static UpdatableStat Stat(string label, LevelStatsPanel panel)
        {
            var go = Build.Ui(label, panel.transform);
            // The row stays inactive while its parts are made and is turned on only once every
            // field is set. Unity delays Awake and OnEnable on inactive objects, so UpdatableStat
            // first runs with its references filled in.
            go.SetActive(false);
            Build.Text("Label", go.transform, label);
            var stat = go.AddComponent<UpdatableStat>();
            stat.OriginalValueText = Build.Text("Value", go.transform);
            stat.PlusImage = Build.Image("Plus", go.transform, "stat_up");
            stat.MinusImage = Build.Image("Minus", go.transform, "stat_down");
            stat.NewValueText = Build.Text("NewValue", go.transform);
            go.SetActive(true);
            return stat;
        }

        private static GameObject SoftwareXPPanel() => XPPanel<SoftwareXPPanel>("SoftwareXPPanel", null, false).gameObject;

        /// <summary>
        /// The effect is two objects. The root "Fx&lt;name&gt;" is returned; its child "Effect"
        /// holds the sprite, the Fx Animator, and a BattleDamage whose Parent is that root.
        /// </summary>
        private static GameObject Effect(string name)
        {
            var root = Build.Go("Fx" + name);
            var fx = Build.Go("Effect", root.transform);
            fx.AddComponent<SpriteRenderer>().sprite = Build.Sprite("fx_" + name.ToLowerInvariant());
            Anim(fx, "Fx");
            fx.AddComponent<BattleDamage>().Parent = root;
            return root;
        }
    }
}
