/*
 * Mirrors a portal's sprite as a UI arrow that follows the portal's screen position. Awake hides
 * the world sprite and checks each frame for an object tagged PortalUI. Once one exists,
 * Initialize builds the arrow under WorldGuiManager's PortalUI and LateUpdate repositions it every
 * frame. PortalBehaviour shows and hides the arrow.
 */
using Code.Game.Gui;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Behaviours
{
    public class PortalArrow : MonoBehaviour
    {
        public GameObject UIArrow = null;
        private Transform cachedTransform = null;
        private RectTransform uiArrowRectTransform = null;
        private Vector2 screenPoint = Vector2.zero;
        private SpriteRenderer spriteRenderer = null;

        public void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            // The world-space sprite stays hidden; it only supplies the image and color for the UI
            // arrow.
            spriteRenderer.enabled = false;
            StartCoroutine(waitForPortalUIAndInitialize());
        }

        public void Initialize()
        {
            cachedTransform = transform;

            PortalBehaviour portalBehaviour = GetComponentInParent<PortalBehaviour>();

            UIArrow = new GameObject();
            UIArrow.name = $"{portalBehaviour.gameObject.name}-Arrow";
            UIArrow.transform.SetParent(WorldGuiManager.Instance.PortalUI.transform);

            uiArrowRectTransform = UIArrow.AddComponent<RectTransform>();
            // Zero anchors make anchoredPosition relative to the parent's lower-left corner,
            // matching the lower-left origin of the screen points used in LateUpdate.
            uiArrowRectTransform.anchorMin = Vector2.zero;
            uiArrowRectTransform.anchorMax = Vector2.zero;
            uiArrowRectTransform.localScale = Vector3.one;
            uiArrowRectTransform.anchoredPosition3D = Vector3.zero;
            uiArrowRectTransform.sizeDelta = new Vector2(32, 32);

            Image image = UIArrow.AddComponent<Image>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            image.sprite = spriteRenderer.sprite;
            image.color = spriteRenderer.color;
            spriteRenderer.enabled = false;

            // The arrow starts hidden until PortalBehaviour calls ShowArrow.
            HideArrow();
        }

        public void LateUpdate()
        {
            // Null until Initialize runs, so nothing moves before the portal UI exists.
            if (uiArrowRectTransform != null)
            {
                screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, cachedTransform.position);
                uiArrowRectTransform.anchoredPosition = new Vector2(screenPoint.x, screenPoint.y);
            }
        }

        public void ShowArrow()
        {
            // Guards calls made before Initialize has created the arrow.
            if (UIArrow != null)
            {
                UIArrow.SetActive(true);
            }
        }

        /// <summary>
        /// Same guard as ShowArrow for calls made before the arrow exists.
        /// </summary>
        public void HideArrow()
        {
            if (UIArrow != null)
            {
                UIArrow.SetActive(false);
            }
        }

        private IEnumerator waitForPortalUIAndInitialize()
        {
            while (GameObject.FindGameObjectWithTag("PortalUI") == null)
            {
                yield return null;
            }

            Initialize();
        }
    }
}
