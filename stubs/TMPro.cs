// Stand-in for TextMeshPro (TMPro): a UI text that holds its string and draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}
