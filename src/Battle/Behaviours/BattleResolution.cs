/*
 * Keeps the battle scene matched to the game's render size. It caches the size on Awake and
 * compares it every frame. On a change it resizes the world canvas and sets the orthographic
 * camera to show renderSize.y units tall. A frame later it asks the battle controllers to re-place
 * the player and the living enemies, and it checks each inspector reference for null, so any of
 * them may be left unassigned.
 */
using System.Collections;
using Code.Events.EventTypes;
using Code.Game.CameraUtils;
using Code.Game.Gui;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class BattleResolution : MonoBehaviour
    {
        public PixelRenderer PixelRenderer;
        public Camera MainCamera;
        
        public Canvas BattleCanvas;
        public Canvas ResultsCanvas;
        public Canvas WorldCanvas;

        public BattleGuiManager BattleGuiManager;
        public BattleController BattleController;
        
        public BattleEnemyController BattleEnemyController;
        
        private Vector2 cachedResolution;

        /// <summary>
        /// Without a GameController, cachedResolution stays zero and Update also skips its check,
        /// so no relayout happens on its own.
        /// </summary>
        public void Awake()
        {
            if (GameController.Instance != null)
            {
                cachedResolution = GameController.Instance.GetRenderSize();
            }
        }

        private void Update()
        {
            if (GameController.Instance != null && GameController.Instance.GetRenderSize() != cachedResolution)
            {
                UpdateGameForCurrentResolution();
            }
        }

        /// <summary>
        /// Public entry for forcing a relayout at the current size. Unlike Update, it assumes
        /// GameController.Instance exists.
        /// </summary>
        public void UpdateGameForCurrentResolution()
        {
            var renderSize = GameController.Instance.GetRenderSize();
            UpdateGameForCurrentResolution(renderSize);
        }
        
        public void UpdateGameForCurrentResolution(Vector2 renderSize)
        {
            Debug.Log("UpdateGameForCurrentResolution: " + renderSize);
            
            // Cached first so Update doesn't trigger again next frame for the same size.
            cachedResolution = renderSize;

            if (WorldCanvas != null)
            {
                RectTransform canvasTransform = WorldCanvas.GetComponent<RectTransform>();
                canvasTransform.sizeDelta = renderSize;
                canvasTransform.anchoredPosition = new Vector2(0f, 0f);
                // Rebuilds the canvas layout now rather than at the end of the frame, so the new
                // size is in place before anything reads it.
                Canvas.ForceUpdateCanvases();
            }

            if (MainCamera != null)
            {
                // orthographicSize is half the vertical view. A 360-pixel height gives 180, which
                // is one world unit per render pixel.
                MainCamera.orthographicSize = renderSize.y / 2;
            }

            // Positioning waits one frame so the resized canvas and camera have settled before
            // positions are worked out from them.
            StartCoroutine(waitOneFrame());
        }

        private IEnumerator waitOneFrame()
        {
            yield return null;

            if (BattleController != null)
            {
                BattleController.InitializePlayerPosition();
            }
	        
            if (BattleEnemyController != null && BattleController != null)
            {
                // Needs both controllers, because the list of living enemies comes from
                // BattleController.
                BattleEnemyController.RelayoutEnemyPositions(BattleController.GetAliveEnemies());
            }
        }
    }
}
