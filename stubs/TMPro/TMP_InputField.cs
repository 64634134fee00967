// Stand-in for TextMesh Pro's input field (TMPro), not the library itself: it holds the typed text.
using UnityEngine;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }
}
