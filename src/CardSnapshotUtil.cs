/*
 * Replaces a card object with a flat sprite snapshot of it and plays a burn-out effect on that
 * sprite. BurnCard starts ScreenshotRoutine, which renders the target through RenderCamera into a
 * RenderTexture and copies it into a Texture2D and a sprite. The routine then destroys the target
 * and waits for BurnMat's shader tweens before releasing both textures.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CardSnapshotUtil : MonoBehaviour
{
    public GameObject SnapshopPrefab;
    public Camera RenderCamera;
    public int width = 330;
    public int height = 512;

    public void BurnCard(GameObject go)
    {
        SoundManager.Play(EAudioClip.G_Card_burn_out);
        StartCoroutine(ScreenshotRoutine(go));
    }
    
    private IEnumerator ScreenshotRoutine(GameObject target)
    {
        var pref = Instantiate(SnapshopPrefab, transform).GetComponent<SpriteRenderer>();

        // Waiting for the end of the frame lets the current frame finish before the target is
        // moved to the RenderMe layer and captured.
        yield return new WaitForEndOfFrame();
        
        SetLayerAllChildren(target.transform, LayerMask.NameToLayer("RenderMe"));
        RenderCamera.transform.position = target.transform.position;
        // Places the camera one unit behind the target along its own facing axis.
        RenderCamera.transform.Translate(Vector3.back);
        RenderTexture renderTexture = new RenderTexture(width, height, 32);
        RenderCamera.targetTexture = renderTexture;
        RenderCamera.Render();
        RenderCamera.targetTexture = null;
        
        // ReadPixels reads from the active RenderTexture, so that texture is swapped in and the
        // previous one is restored afterwards.
        RenderTexture lastRT = RenderTexture.active;
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = lastRT;

        // A centre pivot at 1 pixel per unit makes the sprite span width by height world units.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), Vector2.one / 2f, 1f);
        pref.gameObject.SetActive(true);
        pref.sprite = sprite;
        pref.transform.position = target.transform.position;
        target.SetActive(false);
        Destroy(target);

        yield return BurnMat(pref);
        
        renderTexture.Release();
        Destroy(renderTexture);
        DestroyImmediate(texture, true);
    }

    private IEnumerator BurnMat(SpriteRenderer pref)
    {
        var mat = pref.material;
        
        int burnRadiusID = Shader.PropertyToID("_BurnRadius");
        DOTween.To(() => mat.GetFloat(burnRadiusID), (a) => mat.SetFloat(burnRadiusID, a), 11f, 4f);

        yield return new WaitForSeconds(1f);
        
        int glowFadeID = Shader.PropertyToID("_FullGlowDissolveFade");
        DOTween.To(() => mat.GetFloat(glowFadeID), (a) => mat.SetFloat(glowFadeID, a), 0f, 2f).OnComplete(() =>
        {
            Destroy(pref.gameObject);
        });
        
        // Waiting 2.02 s lets the 2 s fade finish and destroy the sprite before ScreenshotRoutine
        // frees the textures.
        yield return new WaitForSeconds(2.02f);
    }

    private void SetLayerAllChildren(Transform root, int layer)
    {
        var children = root.GetComponentsInChildren<Transform>(includeInactive: true);
        foreach (var child in children)
        {
            child.gameObject.layer = layer;
        }
    }
}
