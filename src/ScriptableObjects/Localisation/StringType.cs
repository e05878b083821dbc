namespace Code.Game.ScriptableObjects.Localisation
{
    /// <summary>The lists of a LocalisedStringDatabase.</summary>
    public enum StringType
    {
        Title,
        Body,
        ShortObjective,
        LongObjective,
        Description,
        Gui
    }

    /// <summary>Each names a language's database, Resources "Data/Localisation/" + its name.</summary>
    public enum CountryCode
    {
        GB,
        US
    }
}
