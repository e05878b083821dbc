/*
 * Carries one Inspector-set string, Name, on a GameObject; the class itself has no behaviour.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Code.Game.Entities
{
    [SuppressMessage("ReSharper", "CheckNamespace")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class PrefabName : MonoBehaviour
    {
        public string Name;
    }
}
