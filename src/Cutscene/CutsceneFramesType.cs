namespace Code.Game.Cutscene
{
    /// <summary>The frames played normally, or those played instantly when the cutscene is skipped.</summary>
    public enum CutsceneFramesType
    {
        Main,
        Skip
    }

    public enum EnableDisableSetting
    {
        Enable,
        Disable
    }
}
