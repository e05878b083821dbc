namespace Code.Game.Behaviours.Environment
{
    /// <summary>Which end of a vertical ambient sound zone is silent.</summary>
    public enum AmbientSFXLerperDirection
    {
        VertialBottomIsMin,
        VertialTopIsMin
    }
}
