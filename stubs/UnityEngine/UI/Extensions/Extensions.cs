// Stand-in for Unity UI Extensions' TextPic (a Text with inline icons, each a name in the text and the
// sprite shown for it) and UILineRenderer (a UI line through a list of points).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        [Serializable]
        public class IconName
        {
            public string name;
            public Sprite sprite;
        }

        public List<IconName> inspectorIconList = new List<IconName>();
    }

    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points { get; set; } = new Vector2[0];
    }
}
