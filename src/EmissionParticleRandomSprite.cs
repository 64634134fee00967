/*
 * Assigns a randomly chosen sprite from ParticleSprites to the renderer when the object awakes.
 */
using UnityEngine;

public class EmissionParticleRandomSprite : MonoBehaviour
{
    public Sprite[] ParticleSprites;
    public SpriteRenderer SpriteRenderer;
    private void Awake()
    {
        SpriteRenderer.sprite = ParticleSprites[Random.Range(0, ParticleSprites.Length)];
    }
}
