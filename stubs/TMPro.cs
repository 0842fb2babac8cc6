// Stand-in for TextMeshPro (TMPro): a text component. Its width is worked out from the visible
// characters at a fixed width each, as no font is drawn here.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public const float CharWidth = 18f;
        public string text = "";
        string laidOutText = "";

        public float preferredWidth { get { return Regex.Replace(text, "<[^>]*>", " ").Length * CharWidth; } }

        // True from a change of text until the end of the frame, when the text is laid out.
        public bool havePropertiesChanged { get { return text != laidOutText; } }

        void LateUpdate() { laidOutText = text; }
    }
}
