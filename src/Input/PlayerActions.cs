/*
 * Defines every player action and its default keyboard and gamepad bindings in one InControl
 * action set. The constructor first creates each named action, then combines the four directions
 * into Move, and only after that adds the bindings. QuickSave and QuickLoad have keyboard bindings
 * only.
 */
using InControl;

namespace Code.Game.Input {
	public class PlayerActions : PlayerActionSet
	{
		public PlayerAction Left;
		public PlayerAction Right;
		public PlayerAction Up;
		public PlayerAction Down;
		public PlayerTwoAxisAction Move;
	    
		public PlayerAction Action;
		public PlayerAction Submit;
		public PlayerAction Cancel;
		public PlayerAction Stealth;
		public PlayerAction Inventory;
		
		public PlayerAction PreviousTab;
		public PlayerAction NextTab;
	
		public PlayerAction ExitMenu;
		public PlayerAction DebugMenu;
		public PlayerAction QuickSave;
		public PlayerAction QuickLoad;


		public PlayerActions()
		{
			Left = CreatePlayerAction("Left");
			Right = CreatePlayerAction("Right");
			Up = CreatePlayerAction("Up");
			Down = CreatePlayerAction("Down");
			// The argument order is negative X, positive X, negative Y, positive Y, so holding Up
			// gives a positive vertical value and Left a negative horizontal one.
			Move = CreateTwoAxisPlayerAction( Left, Right, Down, Up );
			
			Action = CreatePlayerAction( "Action" );
			Cancel = CreatePlayerAction( "Cancel" );
			Stealth = CreatePlayerAction( "Stealth" );
			Inventory = CreatePlayerAction( "Inventory" );
			PreviousTab = CreatePlayerAction( "PreviousTab" );
			NextTab = CreatePlayerAction( "NextTab" );
			
			ExitMenu = CreatePlayerAction( "ExitMenu" );
			DebugMenu = CreatePlayerAction( "DebugMenu" );
			
			QuickSave = CreatePlayerAction( "QuickSave" );
			QuickLoad = CreatePlayerAction( "QuickLoad" );
			
			/*
			 * Action Binds
			 */
			
			Left.AddDefaultBinding( Key.LeftArrow );
			// Each direction answers to its arrow key, the matching d-pad button and the left
			// stick pushed that way.
			Left.AddDefaultBinding( InputControlType.DPadLeft );
			Left.AddDefaultBinding( InputControlType.LeftStickLeft );

			Right.AddDefaultBinding( Key.RightArrow );
			Right.AddDefaultBinding( InputControlType.DPadRight );
			Right.AddDefaultBinding( InputControlType.LeftStickRight );

			Up.AddDefaultBinding( Key.UpArrow );
			Up.AddDefaultBinding( InputControlType.DPadUp );
			Up.AddDefaultBinding( InputControlType.LeftStickUp );

			Down.AddDefaultBinding( Key.DownArrow );
			Down.AddDefaultBinding( InputControlType.DPadDown );
			Down.AddDefaultBinding( InputControlType.LeftStickDown );
			
			// Face buttons Action1 to Action4 go to Action, Cancel, Stealth and Inventory in that
			// order. Each of these also has a letter key (D, F, E, R), and the first two
			// additionally take Return or Backspace.
			Action.AddDefaultBinding(Key.D);
			Action.AddDefaultBinding(Key.Return);
			Action.AddDefaultBinding(InputControlType.Action1);

			Cancel.AddDefaultBinding(Key.F);
			Cancel.AddDefaultBinding(Key.Backspace);
			Cancel.AddDefaultBinding(InputControlType.Action2);

			Stealth.AddDefaultBinding(Key.E);
			Stealth.AddDefaultBinding(InputControlType.Action3);
			
			Inventory.AddDefaultBinding(Key.R);
			Inventory.AddDefaultBinding(InputControlType.Action4);
			
			// The shoulder buttons and the Q and W keys step between tabs.
			PreviousTab.AddDefaultBinding(Key.Q);
			PreviousTab.AddDefaultBinding(InputControlType.LeftBumper);

			NextTab.AddDefaultBinding(Key.W);
			NextTab.AddDefaultBinding(InputControlType.RightBumper);
			
			// Start or Escape leaves menus, while the Back button or the 0 key opens the debug
			// menu.
			ExitMenu.AddDefaultBinding(Key.Escape);
			ExitMenu.AddDefaultBinding(InputControlType.Start);

			DebugMenu.AddDefaultBinding(Key.Key0);
			DebugMenu.AddDefaultBinding(InputControlType.Back);

			QuickSave.AddDefaultBinding(Key.F8);
			QuickLoad.AddDefaultBinding(Key.F9);
		}
	}
}
