/*
 * A Selectable that deselects right after selecting, so it acts as a momentary press.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class Button : Selectable
    {
        public override void Select()
        {
            base.Select();
            Deselect();
        }
    }
}
