// Stand-in for the camera blur image effect (Blur, Filter), not the effect itself: nothing is rendered.
using UnityEngine;

public enum Filter
{
    Gaussian
}

public class Blur : MonoBehaviour
{
    public Material blurMaterial;
    public Shader blurShader;
    public float radius;
    public int qualityIterations;
    public Filter filter;
}
