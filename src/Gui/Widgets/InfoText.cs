/*
 * Attaches a plain public Text string to a GameObject, with no behavior.
 */
using UnityEngine;
using Code.Utils;


namespace Code.Game.Gui.Widgets
{
	public class InfoText : MonoBehaviour
	{
        public string Text;
	}
}
