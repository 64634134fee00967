/*
 * Animates particle objects between this card and a target transform with DOTween, then destroys
 * them. Both public calls go through one private method: sending flies from the card to the
 * target, and returning flies back. When the target is on a UI layer, the card's position is
 * mapped from the main camera into HUD camera space so both ends share one view.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class ResourceCardParticle : MonoBehaviour
{
    public GameObject ParticlePrefab;
    public LayerMask UILayer;
    public Camera HUDcam;
    private Camera WorldCam;
    public Vector3 Offset;
    public Color ParticlesColor;

    private void Start()
    {
        // Cached here, so a send to a UI target needs Start to have run first.
        WorldCam = Camera.main;
    }

    public void SendParticle(int amount, Transform to, bool slow = false)
    {
        SendParticle(amount, to, false, slow);
    }
    
    public void ReturnParticle(int amount, Transform from, bool slow = false)
    {
        // Caps a return at ten particles: 25 becomes 10 and a negative amount becomes 0.
        amount = Mathf.Clamp(amount, 0, 10);

        SendParticle(amount, from, true, slow);
    }

    private void SendParticle(int amount, Transform target, bool returning, bool slow)
    {
        void SetLayerAllChildren(Transform root, int layer)
        {
            var children = root.GetComponentsInChildren<Transform>(includeInactive: true);
            foreach (var child in children)
                child.gameObject.layer = layer;
        }
        
        // Tests the target's layer bit in the mask: a target on layer 5 checks the value 32.
        bool isUI = (UILayer.value & (1 << target.gameObject.layer)) > 0;

        Vector3 pStart = transform.position + Offset;
        if (isUI)
        {
            pStart = WorldCam.WorldToScreenPoint(pStart);
            // ScreenToWorldPoint reads z as the distance from the HUD camera; the result's z is
            // then fixed at 10.
            pStart.z = -10;
            pStart = HUDcam.ScreenToWorldPoint(pStart);
            pStart.z = 10;
        }
        
        Vector3 from = returning ? target.position : pStart;
        Vector3 to = returning ? pStart : target.position;

        float delay = 0;
        float delayStep = 0.1f;

        for (int i = 0; i < amount; i++)
        {
            GameObject particle = Instantiate(ParticlePrefab);
            // Each particle and all its children take the target's layer.
            particle.layer = target.gameObject.layer;
            
            SetLayerAllChildren(particle.transform, target.gameObject.layer);
            
            particle.transform.position = from;

            if (slow)
            {
                if (returning)
                {
                    Vector3 origScale = particle.transform.localScale;
                    particle.transform.localScale = Vector3.zero;
                    
                    Sequence s = DOTween.Sequence();
                    s.SetDelay(delay);
                    s.OnComplete(() => { Destroy(particle); });
                    // First the particle grows from zero back to its original scale, then it moves
                    // to the card. A second scale tween inserted at 0.15s enlarges it to 2.5
                    // times, and the particle is destroyed when the sequence ends.
                    s.Append(particle.transform.DOScale(origScale, 0.15f).SetEase(Ease.InOutBack));
                    s.Append(particle.transform.DOMove(to, 0.2f).SetEase(Ease.InOutQuad).SetDelay(0.15f));
                    s.Insert(0.15f,
                        particle.transform.DOScale(origScale * 2.5f, 0.5f).SetEase(Ease.InQuad));
                }
                else
                {
                    Sequence s = DOTween.Sequence();
                    s.SetDelay(0.1f * i);
                    s.OnComplete(() => { Destroy(particle); });
                    s.Append(particle.transform.DOMove(to, 0.3f).SetEase(Ease.OutQuad));
                    s.Append(particle.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InOutBack).SetDelay(0.2f));
                }
            }
            else
            {
                // The shrink starts 0.12s after this particle's delay, overlapping the move, and
                // its completion destroys the particle.
                particle.transform.DOMove(to, 0.23f).SetEase(Ease.OutQuad).SetDelay(delay);
                particle.transform.DOScale(Vector3.zero, 0.16f).SetEase(Ease.InQuad).SetDelay(delay + 0.12f)
                    .OnComplete(() => { Destroy(particle); });
            }

            delay += delayStep;
            // Each gap is 15% shorter than the one before, so delays run 0, 0.1, 0.185, 0.257 and
            // so on. The total delay stays under about 0.67s however many particles are sent.
            delayStep *= 0.85f;
        }
    }
}
