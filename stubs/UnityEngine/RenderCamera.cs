// Stand-in for the Unity engine's Screen and Camera (UnityEngine), not the engine itself.
namespace UnityEngine
{
    /// <summary>A window of 1920x1080 until the host resizes it; the safe area is the whole window.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static Rect safeArea => new Rect(0f, 0f, width, height);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Projects through the camera's transform (position and rotation; it looks along its local +z).
    /// Screen points are pixels of the screen with z the depth in front of the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor;
        public RenderTexture targetTexture;

        /// <summary>The first active and enabled camera whose GameObject is named "Main Camera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.gameObject.name == "Main Camera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        public void Render()
        {
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            return new Vector3(
                (0.5f + local.x / (2f * halfHeight * aspect)) * Screen.width,
                (0.5f + local.y / (2f * halfHeight)) * Screen.height,
                local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            Vector3 local = new Vector3(
                (position.x / Screen.width - 0.5f) * 2f * halfHeight * aspect,
                (position.y / Screen.height - 0.5f) * 2f * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));

        private float HalfHeightAt(float depth) =>
            orthographic ? orthographicSize : depth * System.MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
    }
}
