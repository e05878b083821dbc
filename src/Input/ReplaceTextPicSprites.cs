/*
 * Swaps the inline sprites of a TextPic text for the current device's icons on Awake and on every
 * enable. Each icon entry's name is treated as a token such as "[confirm]" and looked up in the
 * current InputIconSet. Entries whose lookup returns null keep their existing sprite.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Code.Game.Input
{
    public class ReplaceTextPicSprites : MonoBehaviour
    {
	    public TextPic TextPic;
	    
	    private void Awake()
	    {
		    if (TextPic == null)
		    {
			    TextPic = GetComponent<TextPic>();
		    }

		    replaceInputIconStringsAndUpdateSprites();
	    }

	    private void OnEnable()
	    {
		    if (TextPic == null)
		    {
			    TextPic = GetComponent<TextPic>();
		    }

		    replaceInputIconStringsAndUpdateSprites();
	    }

	    private void replaceInputIconStringsAndUpdateSprites()
	    {
		    var iconSet = InputController.Instance.GetCurrentIconSet();
		    
		    foreach (var icon in TextPic.inspectorIconList)
		    {
			    var iconSprite = iconSet.GetSpriteForInputKey(icon.name);
			    
			    if (iconSprite != null)
			    {
				    icon.sprite = iconSprite;
			    }
		    }
	    }
    }
}
