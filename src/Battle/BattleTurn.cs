/*
 * Plain record of one queued battle action: who acts, on whom, with which action, and whether a
 * status effect created it.
 */
using System.Collections.Generic;
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Events.EventTypes.Gui;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Actions.Software;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Entities;
using Code.Game.Input;
using Code.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
namespace Code.Game.Battle
{
	public class BattleTurn
	{
		public Actor Actor;

		/// <summary>
		/// Holds the caller's list itself, not a copy.
		/// </summary>
		public List<Actor> Targets;

        public BaseAction Action;

        /// <summary>
        /// CounterAttackStatusEffect sets this to true for the counter turns it queues.
        /// </summary>
        public bool IsStatusEffectTurn = false;

        public BattleTurn(Actor actor, List<Actor> targets, BaseAction action, bool isStatusEffectTurn = false)
        {
            this.Actor = actor;
            this.Targets = targets;
            this.Action = action;
            this.IsStatusEffectTurn = isStatusEffectTurn;
        }
	}
}
