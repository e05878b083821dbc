// Stand-in for UnityEngine.UI's graphics: Graphic (colour and material), MaskableGraphic, Image, RawImage
// and Text. Nothing is drawn; each keeps what is set on it for the host's picture of the screen.
using StandIn;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color colorValue = Color.white;
        private Material materialValue;

        internal override bool UsesRectTransform => true;

        public virtual Color color
        {
            get => colorValue;
            set => colorValue = value;
        }

        /// <summary>The material set on it, else the UI's default material.</summary>
        public virtual Material material
        {
            get => materialValue != null ? materialValue : Engine.Art<Material>("Default UI Material");
            set => materialValue = value;
        }

        /// <summary>Drawn: active and enabled, not fully transparent, and its nearest canvas is enabled.</summary>
        internal bool IsShown
        {
            get
            {
                if (!isActiveAndEnabled || color.a <= 0f) return false;
                var canvas = GetComponentInParent<Canvas>();
                return canvas != null && canvas.enabled;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        private float fillAmountValue = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public float fillAmount
        {
            get => fillAmountValue;
            set => fillAmountValue = Mathf.Clamp01(value);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }

        public bool supportRichText { get; set; } = true;
    }
}
