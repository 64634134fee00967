/*
 * Holds the serialized list of toggles and, on request, deselects all but one of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private List<Toggle> Toggles;

        public void DeselectAllExcept(Toggle toggle)
        {
            foreach (var t in Toggles)
            {
                // Every other member gets Deselect, even one that is not selected; if the given
                // toggle is not in the list, all members are deselected.
                if (!t.Equals(toggle)) t.Deselect();
            }
        }
    }
}
