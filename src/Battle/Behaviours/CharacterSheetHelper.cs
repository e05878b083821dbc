/*
 * Every frame copies the actor's current and maximum health and magic, and whether it is dead,
 * into public fields so they can be viewed in the inspector. Actor must be assigned, or Update
 * throws each frame.
 */
using Code.Game.Character;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class CharacterSheetHelper : MonoBehaviour
    {
        public Actor Actor;

        public int HealthMax;        
        public int Health;

        public int Magic;
        public int MagicMax;
        
        public bool IsDead;

        private CharacterSheet characterSheet;
        
        public void Update()
        {
            HealthMax = Actor.CharacterSheet.HealthMax;
            Health = Actor.CharacterSheet.Health;
            MagicMax = Actor.CharacterSheet.MagicMax;
            Magic = Actor.CharacterSheet.Magic;
            IsDead = Actor.IsDead();
        }
    }
}
