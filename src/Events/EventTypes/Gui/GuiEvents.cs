/*
 * Events the battle and game-menu interface listen to: progress bar updates by bar type, ticker
 * and popup text, closing the software install panel, showing or hiding the danger icon, and a
 * stat's new value.
 */
using Code.Game.Gui.Widgets.GameMenu;

namespace Code.Events.EventTypes.Gui
{
    public enum ProgressBarType
    {
        Timer,
        Health,
        Magic,
        BonusMove
    }

    /// <summary>
    /// Carries both a fraction and the raw values. The constructor does not derive Percentage from
    /// CurrentValue and MaxValue, so the sender must keep the three consistent.
    /// </summary>
    public class ProgressUpdateEvent : GameEvent
    {
        public ProgressBarType BarType;
        public float Percentage;
        public int MaxValue;
        public int CurrentValue;
        /// <summary>
        /// False when the argument is left out.
        /// </summary>
        public bool IsInitialising;

        public ProgressUpdateEvent(ProgressBarType barType, float percentage, int maxValue, int currentValue, bool isInitialising = false)
        {
            BarType = barType;
            Percentage = percentage;
            MaxValue = maxValue;
            CurrentValue = currentValue;
            IsInitialising = isInitialising;
        }
    }

    public class TextTickerChangeEvent : GameEvent
    {
        public string Text;

        public TextTickerChangeEvent(string text)
        {
            Text = text;
        }
    }

    public class TextPopupEvent : GameEvent
    {
        public string Text;

        public TextPopupEvent(string text)
        {
            Text = text;
        }
    }

    public class HideSoftwareInstallPanelEvent : GameEvent
    {
        /// <summary>Whether the software was changed, which spends the turn.</summary>
        public bool IsDirty;

        public HideSoftwareInstallPanelEvent(bool isDirty)
        {
            IsDirty = isDirty;
        }
    }

    public class ShowDangerIconEvent : GameEvent
    {
        /// <summary>
        /// One flag both shows and hides the icon, so one event type serves both cases.
        /// </summary>
        public bool ShowDangerIcon;

        public ShowDangerIconEvent(bool showDangerIcon)
        {
            ShowDangerIcon = showDangerIcon;
        }
    }

    public class UpdateStatEvent : GameEvent
    {
        public StatType StatType;
        /// <summary>
        /// Holds the new value itself, not a difference to add.
        /// </summary>
        public int NewValue;

        public UpdateStatEvent(StatType statType, int newValue)
        {
            StatType = statType;
            NewValue = newValue;
        }
    }
}
