/*
 * A Toggle that shows its state by swapping between two sprites, resetting the tint to white each
 * time.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class SpriteToggle : Toggle
    {
        public Sprite SelectedSprite;
        public Sprite DeselectedSprite;

        public override void Select()
        {
            // The base call runs first, so this sprite and the white tint are applied after any
            // change the base makes.
            base.Select();
            spriteRenderer.sprite = SelectedSprite;
            spriteRenderer.color = Color.white;
        }

        public override void Deselect()
        {
            base.Deselect();
            spriteRenderer.sprite = DeselectedSprite;
            spriteRenderer.color = Color.white;
        }
    }
}
