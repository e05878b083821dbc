namespace Code.Game.Battle.StatusEffects
{
    public enum StatusEffectType
    {
        None,
        Defend,
        Overclock,
        Underclock,
        CounterAttack,
        IncreasePhysicalDefense,
        IncreaseElectroniwareDefense,
        IncreaseCyberwareDefense,
        IncreaseWetwareDefense,
        DecreasePhysicalDefense,
        DecreaseElectroniwareDefense,
        DecreaseCyberwareDefense,
        DecreaseWetwareDefense,
        IncreaseAttack,
        DecreaseAttack
    }

    /// <summary>Whether a status effect changes the damage its actor deals or the damage it takes.</summary>
    public enum StatusEffectApplicationType
    {
        Attacking,
        Defending
    }
}
