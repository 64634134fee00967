// Stand-in for TextMesh Pro's text hit testing (TMPro), not the library itself.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>
        /// Index into textInfo.linkInfo of the link under a screen position, or -1. The point is
        /// taken at the text's depth in front of the camera.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            Transform transform = text.transform;
            float depth = Vector3.Dot(transform.position - camera.transform.position, camera.transform.forward);
            Vector3 world = camera.ScreenToWorldPoint(new Vector3(position.x, position.y, depth));
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            int character = text.CharacterAt(transform.InverseTransformPoint(world));
            for (int i = 0; i < links.Length; i++)
            {
                if (character >= links[i].FirstCharacterIndex && character < links[i].FirstCharacterIndex + links[i].Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
