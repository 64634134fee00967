/*
 * Shows Sprite1 or Sprite2 on this object's SpriteRenderer, chosen by the flag passed to Switch.
 */
using UnityEngine;
public class SpriteSwitcher : MonoBehaviour
{
    public Sprite Sprite1;
    public Sprite Sprite2;

    public void Switch(bool first)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = first ? Sprite1 : Sprite2;
    }
}
