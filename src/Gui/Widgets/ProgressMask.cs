using Code.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Code.Game.Gui.Widgets
{
    public class ProgressMask : JMMonoBehaviour
    {
        public RectTransform MaskRectTransform;
        public float MinSize=1.0f;
        public float MaxSize=18.0f;

        private Vector2 cachedSize;

        public void Start()
        {
            cachedSize = MaskRectTransform.sizeDelta;
        }

        public void UpdateProgress(float percent)
        //Takes the maximum height of the mask and scales that by how much you want it to show
        {
            float height = ScaleNumber(0, 100, MinSize, MaxSize, percent);
            UnityEngine.Debug.Log(percent.ToString() + " : " + height.ToString());
            MaskRectTransform.sizeDelta = new Vector2(cachedSize.x, Mathf.Floor(height));
        }
    }
}
