/*
 * Points InControl's UI input module at this game's bindings. On every enable it builds a fresh
 * PlayerActions and wires its Action, Cancel and Move to the module's submit, cancel and move
 * actions.
 */
using Code.Utils;
using InControl;
using UnityEngine;

namespace Code.Game.Input
{
    [RequireComponent(typeof(InControlInputModule))]
	public class InputModuleActionAdapter : MonoBehaviour
	{
		private PlayerActions actions;
	    
		public void OnEnable()
		{
			actions = new PlayerActions();
		    
			InControlInputModule inControlInputModule = GetComponent<InControlInputModule>();

			if (inControlInputModule != null)
			{
				inControlInputModule.SubmitAction = actions.Action;
				inControlInputModule.CancelAction = actions.Cancel;
				inControlInputModule.MoveAction = actions.Move;
			}
		}


		public void OnDisable()
		{
			DestroyActions();
		}


		public void DestroyActions()
		{
		}
	}
}
