/*
 * Uses the public Item by running the base DoUseItem coroutine with the Heal animation, then
 * finishes and destroys this component.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.Behaviours;
using Code.Game.Character.Items;
using Code.Events.EventTypes.Battle;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software
{
    public class UseItemAction : BaseAction
    {
        public BaseItem Item;
        
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);

            StartCoroutine(DoTheItem());
        }

        IEnumerator DoTheItem()
        {
            yield return StartCoroutine(DoUseItem("Heal"));

            Finish();

            // Destroy runs after Finish and removes this component at the end of the frame.
            Destroy(this);
        }
    }
}
