namespace Code.Game.Gui.Widgets.Tabs
{
    /// <summary>The content of a pause-menu tab, driven by its Tab.</summary>
    public interface ITabContent
    {
        void OnTabEnable();
        void OnTabDisable();
        void OnCancelPressed();
        bool CanSelectNextTab();
        bool CanSelectPreviousTab();
        void UpdateInput();
    }
}
