/*
 * Sets its sprite to render queue 10000 and sorting order 5000 at start so it draws above
 * lower-ordered content.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Behaviours
{
    public class OverlayBehaviour : MonoBehaviour
    {
        public SpriteRenderer Renderer = null;

        public void Start()
        {
            Renderer.material.renderQueue = 10000;
            Renderer.sortingOrder = 5000;
        }
    }
}
