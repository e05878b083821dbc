/*
 * Keeps this object alive across scene loads, starting from its Start call.
 */
using UnityEngine;

namespace Code.Game.Behaviours
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(this);
        }

    }
}
