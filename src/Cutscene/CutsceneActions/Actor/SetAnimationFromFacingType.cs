namespace Code.Game.Cutscene.CutsceneActions.Actor
{
    /// <summary>The first part of the animation trigger, such as "Talk" in "TalkDownLeft".</summary>
    public enum SetAnimationFromFacingType
    {
        Idle,
        Run,
        Talk
    }
}
