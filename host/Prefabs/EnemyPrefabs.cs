// The enemy prefabs that EnemyNames assets list, built as the prefab files hold them: a root (the enemy's
// slot in the battle) with one child Actor a part, each with its sprite, Animator, EnemyCharacter sheet,
// EnemyAttackable and AI, and its centre points. The battle scene builds the player's actor the same way.
using Code.Game.Battle;
using Code.Game.Battle.Actions.EnemyAI;
using Code.Game.Battle.Behaviours;
using Code.Game.Character;
using StandIn;
using UnityEngine;

namespace Host
{
    internal static class EnemyPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Drone", () => Enemy("Drone", "enemy_drone", "Drone").transform.parent.gameObject);
            Engine.RegisterPrefab("Thug", () => Enemy("Thug", "enemy_thug", "Thug").transform.parent.gameObject);
            Engine.RegisterPrefab("ArcologyBoss", ArcologyBoss);
        }

        /// <summary>A battle actor: sprite, Animator and centre points (damage, text, status effects, selection icon).</summary>
        public static Actor Actor(string name, Transform parent, string sprite)
        {
            var go = Build.Go(name, parent);
            var actor = go.AddComponent<Actor>();
            actor.SpriteRenderer = go.AddComponent<SpriteRenderer>();
            actor.SpriteRenderer.sprite = Build.Sprite(sprite);
            BattlePrefabs.Anim(go, "BattleActor");
            actor.MoveSfx = Build.Clip("sfx_move");
            actor.DodgeSfx = Build.Clip("sfx_dodge");
            actor.DeathSfx = Build.Clip("sfx_death");
            var y = 0;
            foreach (CenterPointType type in System.Enum.GetValues(typeof(CenterPointType)))
            {
                Build.Go(type.ToString(), go.transform).AddComponent<ActorCenterPoint>().CenterPointType = type;
                go.transform.Find(type.ToString()).localPosition = new Vector3(0, y, 0);
                y += 16;
            }
            return actor;
        }

        private static Actor Enemy(string name, string sprite, string sheet, Transform root = null, System.Type ai = null)
        {
            var actor = Actor(name, root ?? Build.Go(name).transform, sprite);
            actor.CharacterSheet = Build.Asset<EnemyCharacter>("Data/Enemies/" + sheet);
            var attackable = actor.gameObject.AddComponent<EnemyAttackable>();
            attackable.EnemyAi = (BaseEnemyAi)actor.gameObject.AddComponent(ai ?? typeof(BaseEnemyAi));
            return actor;
        }

        /// <summary>The boss: the brain (the boss part, whose death ends the arms too) above its arms, both led by ArcologyBoss.</summary>
        private static GameObject ArcologyBoss()
        {
            var root = Build.Go("ArcologyBoss");
            var brain = Enemy("Brain", "boss_brain", "ArcologyBrain", root.transform, typeof(ArcologyBoss));
            var arms = Enemy("Arms", "boss_arms", "ArcologyArms", root.transform, typeof(ArcologyBoss));
            brain.transform.localPosition = new Vector3(0, 48, 0);
            brain.KillsParent = true;
            brain.GetComponent<EnemyAttackable>().IsBoss = true;
            foreach (var part in root.GetComponentsInChildren<ArcologyBoss>()) (part.Brain, part.Arms) = (brain, arms);
            return root;
        }
    }
}
