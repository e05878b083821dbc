/*
 * Passes clip playback and input enable or disable calls straight through to the assigned
 * BonusInputItem, which must be set first.
 */
using UnityEngine;

namespace Code.Game.Battle.BonusInput
{
    public class BonusAnimation : MonoBehaviour
    {
	    public BonusInputItem BonusInputItem;
    	
	    public void PlayClip(int clipNumber)
	    {
		    BonusInputItem.PlayClip(clipNumber);	
	    }

	    public void EnableInput()
	    {
		    BonusInputItem.EnableInput();
	    }

	    public void DisableInput()
	    {
		    BonusInputItem.DisableInput();
	    }
    }
}
