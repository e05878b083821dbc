/*
 * Holds a reference to an enemy GameObject; its three setup methods accept a BattleGuiManager and
 * do nothing.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Widgets
{
	public class EnemySelection : MonoBehaviour
	{
		public GameObject EnemyGameObject;

		public void SetupSelect( BattleGuiManager battleGuiManager )
		{

		}

		public void SetupConfim( BattleGuiManager battleGuiManager )
		{

		}

		public void SetupCancel( BattleGuiManager battleGuiManager )
		{

		}
	}
}
