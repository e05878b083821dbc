/*
 * Starts its Animator on layer 0 at a random normalized time from 0 to 0.7, so rain objects
 * animate out of step.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Code.Game.Behaviours
{
    public class RainBehaviour : MonoBehaviour
    {
        public void Start()
        {
            GetComponent<Animator>().Play(0, 0, UnityEngine.Random.Range(0.0f, 0.7f));
        }
    }
}
