using System;

namespace Code.Game.Character.Equipment.Hardware
{
    [Serializable]
    public class Ram
    {
        public int Size;
    }

    /// <summary>Contiguous from 0: the deck cycles through them by value.</summary>
    public enum HardwareOrder
    {
        Level,
        Alphabetical
    }
}
