namespace Code.Game.SaveSystem.SaveBackends
{
    /// <summary>Where and how a save file is written and read.</summary>
    public interface SaveBackendInterface
    {
        bool Save(SaveFile saveFile, string fileName);
        SaveFile Load(string fileName);
    }
}
