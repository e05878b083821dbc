/*
 * If no GameController singleton instance exists at Start, loads the scene at build index 0, which
 * replaces the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Code.Utils;

namespace Code.Game.Behaviours
{
    public class LoaderBehaviour : MonoBehaviour
    {
        void Start()
        {
            if (SingletonMonoBehaviour<GameController>.Instance == null)
            {
                SceneManager.LoadScene(0);
            }
        }
    }
}
