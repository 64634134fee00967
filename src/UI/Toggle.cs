/*
 * A Selectable that, when selected, asks its ToggleGroup to deselect every other member, so one
 * toggle in the group stays on.
 */
using UnityEngine;

namespace UI
{
    public class Toggle : Selectable
    {
        [SerializeField] private ToggleGroup ToggleGroup;

        public override void Select()
        {
            // Selecting an already selected toggle returns at once, so the group is not asked
            // again.
            if(_selected) return;
            base.Select();
            this.ToggleGroup.DeselectAllExcept(this);
        }
    }
}
