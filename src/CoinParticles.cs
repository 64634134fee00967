/*
 * Recolors a particle system and emits a burst of 50 particles after a delay, run as a coroutine
 * on this component.
 */
using UnityEngine;
using System.Collections;

public class CoinParticles : MonoBehaviour
{
    public ParticleSystem Particles;

    public void Init(Color color)
    {
        var startColor = new ParticleSystem.MinMaxGradient();
        // Alpha is forced to 0.8 whatever alpha the passed color had.
        color.a = 0.8f;
        startColor.color = color;
        var main = Particles.main;
        main.startColor = startColor;
    }

    public void EmitWithDelay(float delay = 0.25f)
    {
        StartCoroutine(EmitWithDelayCoroutine(delay));
    }

    IEnumerator EmitWithDelayCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        Particles.Emit(50);
    }
}
