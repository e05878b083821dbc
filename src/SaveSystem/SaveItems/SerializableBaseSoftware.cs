/*
 * Saved form of one piece of software: the JmGuid of its asset, which finds it again on load, plus
 * its stats and power.
 */
using System;
using Code.Game.Character.Equipment.Software;

namespace Code.Game.SaveSystem.SaveItems
{
    [Serializable]
    public class SerializableBaseSoftware
    {
        public string JmGuid;

        public SoftwareStats SoftwareStats;
        public float Power;

        public void Populate(BaseSoftware software)
        {
            JmGuid = software.JmGuid;
            SoftwareStats = software.SoftwareStats;
            Power = software.Power;
        }
    }
}
