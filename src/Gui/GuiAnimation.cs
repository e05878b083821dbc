/*
 * Animation state names passed as strings, for example to SetAnimation on debug panel toggles.
 */
namespace Code.Game.Gui {
	public class GuiAnimation {
		public const string Highlighted = "Highlighted";
		public const string Normal = "Normal";
		public const string Disabled = "Disabled";
		public const string DisabledHighlighted = "DisabledHighlighted";
		public const string Pressed = "Pressed";
		public const string Show = "Show";
		public const string Hide = "Hide";
	}
}
