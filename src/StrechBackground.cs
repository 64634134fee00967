/*
 * Stretches this sprite to fill the main orthographic camera's view, ignoring its aspect ratio.
 * With orthographicSize 5 at 1920x1080 the view is 10 high and about 17.78 wide, so a 10x5 sprite
 * scales by 1.78 and 2.
 */
using UnityEngine;

public class StrechBackground : MonoBehaviour
{

    void Start()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            return;
        }

        var width = spriteRenderer.sprite.bounds.size.x;
        var height = spriteRenderer.sprite.bounds.size.y;

        var worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        var scale = new Vector3(1, 1, 1);
        scale.x = worldScreenWidth / width;
        scale.y = worldScreenHeight / height;
        transform.localScale = scale;
    }
}
