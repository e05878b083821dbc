/*
 * Saved completion state of one objective, keyed by the JmGuid of its asset.
 */
using System;

namespace Code.Game.SaveSystem.SaveItems
{
    [Serializable]
    public class SerializableObjective
    {
        public string JmGuid;

        public bool Complete;
    }
}
