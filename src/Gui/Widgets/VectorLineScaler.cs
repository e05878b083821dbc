using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class VectorLineScaler : MonoBehaviour
    {
        public List<RectTransform> RectTransforms = new List<RectTransform>();
        public Color Color = Color.green;
        public float LineWidth = 2f;
        public List<RectTransform> LineRectTransforms = new List<RectTransform>();

        // Use this for initialization
        public void Start()
        {
            Init();
        }

        public void Init()
        {
            foreach (var line in LineRectTransforms)
            {
                DestroyImmediate(line.gameObject);
            }
            for (var x = 0; x < RectTransforms.Count - 1; x++)
            {
                Vector2 dif = RectTransforms[x + 1].anchoredPosition - RectTransforms[x].anchoredPosition;
                var lineGO = new GameObject();
                var lineRect = lineGO.AddComponent<RectTransform>();
                var lineImage = lineGO.AddComponent<Image>();
                lineRect.SetParent(transform); //Set the line as a child of this transform
                lineImage.color = Color; //Use the chosen line color
                lineRect.sizeDelta = new Vector2(dif.magnitude, LineWidth); //Set the length and height (width?) of the line
                lineRect.pivot = new Vector2(0, 0.5f); //set the pivot so the line scales correctly
                lineRect.position = RectTransforms[x].anchoredPosition;
                var angle = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
                lineRect.rotation = Quaternion.Euler(0, 0, angle);
            }
        }

        public void GetRectTrasformPositions()
        {
        }

        public void UpdateLinePoints()
        {
        }

        // Update is called once per frame
        public void Update()
        {
        }
    }
}
