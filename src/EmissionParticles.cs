/*
 * Pools particle objects and flies them from an origin to a target. The motion is simulated in a
 * parallel ParticleData array and copied onto the objects in each Update. Start waits four frames
 * and then creates 360 inactive objects; until then Emit and Hide do nothing. EmitRoutine
 * activates free slots over several frames, and Update accelerates each active particle toward its
 * target, scales and spins it, and frees its slot once it is within 50 units.
 */
using System.Collections;
using UnityEngine;

public class EmissionParticles : MonoBehaviour
{
    public float PartAccel = 10;
    public float PartStartSpeed = 200;
    public float TimeScaler = 1;
    
    public GameObject ParticlePrefab;

    private GameObject[] _particleObjects;
    private SpriteRenderer[] _particleRenderers;
    private ParticleData[] _particleData;

    public bool ParticlesReady
    {
        get; 
        private set;
    }
    
    public bool DisableShift;
    
    
    private IEnumerator Start()
    {
        // Wait for everything to render first
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        
        Prewarm(360);

        ParticlesReady = true;
    }

    private void Prewarm(int num)
    {
        _particleObjects = new GameObject[num];
        _particleRenderers = new SpriteRenderer[num];

        for (int i = 0; i < num; i++)
        {
            _particleObjects[i] = Instantiate(ParticlePrefab, transform.parent);
            _particleObjects[i].SetActive(false);
            _particleRenderers[i] = _particleObjects[i].GetComponent<SpriteRenderer>();
            // Every pooled object gets the same sorting order, 99 + num, which is 459 for the 360
            // objects created in Start.
            _particleRenderers[i].sortingOrder = 99 + num;
        }

        _particleData = new ParticleData[num];
    }

    public void Emit(Vector3 origin, Vector3 target, int amount, bool reverse)
    {
        StartCoroutine(EmitRoutine(origin, target, amount, reverse));
    }

    private IEnumerator EmitRoutine(Vector3 origin, Vector3 target, int amount, bool reverse)
    {
        if (_particleData == null) yield break;

        // Emission is capped at 200 particles and spread over at most 60 frames, with amount /
        // steps particles per frame. Integer division drops the remainder, so 150 gives 60 frames
        // of 2, or 120 particles in all.
        if (amount > 200) amount = 200;
        
        // Reverse swaps origin and target and also skips the random start offset below.
        if (reverse)
        {
            (target, origin) = (origin, target);
        }

        int steps = amount < 60 ? amount : 60;
        for (int i = 0; i < steps; i++)
        {
            int count = amount / steps;
            while (count > 0)
            {
                byte loopBreak = 0;

                // Each particle takes the first inactive slot; when no slot is free, the whole
                // routine stops and drops the rest of the emission.
                for (int x = 0; x < _particleData.Length; x++)
                {
                    ParticleData particle = _particleData[x];
                    if (!particle.Active)
                    {
                        particle.Pos = origin;
                        particle.Target = target;
                        if (!reverse && !DisableShift)
                        {
                            // Forward emissions start anywhere within Utility.CardWidth of the
                            // origin.
                            Vector3 offset = (Vector3) UnityEngine.Random.insideUnitCircle * Utility.CardWidth;
                            particle.Pos += offset;
                        }
                        particle.Speed = (Vector3) UnityEngine.Random.insideUnitCircle * PartStartSpeed;
                        particle.Active = true;
                        particle.Scale = 0;
                        particle.Life = 0;
                        particle.Rotation = Quaternion.identity;
                        _particleData[x] = particle;

                        loopBreak = 1;
                        break;
                    }
                }

                count--;

                if (loopBreak == 0)
                {
                    yield break;
                }
            }

            yield return null;
        }
    }

    private void Update()
    {
        if (_particleData == null) return;
        
        float dTime = Time.deltaTime * TimeScaler;
        float dtAccel = PartAccel * dTime;

        for (int x = 0; x < _particleData.Length; x++)
        {
            ParticleData particle = _particleData[x];
            if (!particle.Active) continue;
            Vector3 vecToTarget = particle.Target - particle.Pos;
            float distToTarget = vecToTarget.magnitude;

            Vector3 Dir = vecToTarget.normalized;
            particle.Speed += Dir * dtAccel;

            Vector3 velToUse;
            
            // Life blends the velocity from the free, accelerating Speed toward a straight
            // approach along Dir at 80 times dtAccel, so particles curve out first and home in as
            // Life reaches 1.
            velToUse = Vector3.Lerp(particle.Speed, Dir * (80 * dtAccel), particle.Life);
            
            particle.Pos += velToUse * dTime;

            // Spin speed grows with slot index at 20 + 5x degrees per scaled second, and the
            // direction alternates between even and odd slots.
            float rotAmount = (20 + 5 * x) * dTime;
            if (x % 2 == 0)
            {
                rotAmount *= -1;
            }
            
            particle.Rotation *= Quaternion.Euler(0, 0, rotAmount);
            
            // Within 300 units the scale shrinks linearly to 0 at 50, so 175 units gives 0.5, and
            // under 50 the slot is freed. Farther away, the scale grows by 1.8 per second toward
            // 1.
            if (distToTarget < 50)
            {
                particle.Active = false;
            }
            else if (distToTarget < 300)
            {
                particle.Scale =(distToTarget - 50) / 250;
            }
            else if (particle.Scale < 1)
            {
                particle.Scale += dTime * 1.8f;
            }

            // Life advances at 0.7 per second, but only once the particle is within 1400 units of
            // its target.
            if (particle.Life < 1 && distToTarget < 1400)
            {
                particle.Life += dTime * 0.7f;
            }

            _particleData[x] = particle;
        }

        for (int x = 0; x < _particleData.Length; x++)
        {
            ParticleData particle = _particleData[x];
            GameObject particleObj = _particleObjects[x];
            if (particle.Active)
            {
                particleObj.transform.position = particle.Pos;
                particleObj.transform.localScale = particle.Scale * Vector3.one;
                particleObj.transform.localRotation = particle.Rotation;
            }

            // Each object follows its slot's Active flag every frame, so freed slots are hidden
            // without extra bookkeeping.
            particleObj.SetActive(particle.Active);
        }
    }

    public void Hide()
    {
        // Hide frees every slot at once; a running EmitRoutine can still refill them afterwards.
        if (_particleData == null) return;
        
        for (int i = 0; i < _particleData.Length; i++)
        {
            var particle = _particleData[i];
            var obj = _particleObjects[i];
            
            particle.Active = false;
            _particleData[i] = particle;
            obj.SetActive(false);
        }
    }
}
