/*
 * Builds a battle action by adding the software's configured component type to the actor's
 * GameObject, or a NullAction when none is set, then copies the actor and software details onto
 * it.
 */
using System;
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle.Actions
{
    public class ActionFactory
    {
        public static BaseAction CreateAction(Actor actor, BaseSoftware software)
        {
            BaseAction action;
            if (software.SoftwareClassType != null && software.SoftwareClassType.Type != null)
            {
                // The configured type must derive from BaseAction, or this cast throws.
                action = (BaseAction) actor.gameObject.AddComponent(software.SoftwareClassType.Type);
            }
            else
            {
                Debug.LogWarning($"{software.name} has no SoftwareClassType set!");
                action = actor.gameObject.AddComponent<NullAction>();
            }

            action.Software = software;
            action.Actor = actor;
            action.IsActorPlayer = actor.IsPlayer;
            action.IsBonusMove = software.IsBonusAction;
            return action;
        }
    }
}
