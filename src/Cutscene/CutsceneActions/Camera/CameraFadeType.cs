namespace Code.Game.Cutscene.CutsceneActions.Camera
{
    /// <summary>FadeIn fades to black, FadeOut back to clear.</summary>
    public enum CameraFadeType
    {
        FadeIn,
        FadeOut
    }
}
