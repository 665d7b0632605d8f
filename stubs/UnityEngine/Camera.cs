// Stand-in for UnityEngine.Camera: no rendering, a plain pinhole (or orthographic) projection so that
// its screen/world conversions agree with each other.
namespace UnityEngine
{
    /// <summary>
    /// pixelWidth and pixelHeight are always the whole screen here, where Unity's follow the
    /// camera's viewport rect.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;

        private static Camera lastMain;

        /// <summary>
        /// With no enabled camera tagged MainCamera, this returns the first enabled camera found,
        /// where Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (lastMain != null && lastMain.enabled && lastMain.gameObject.activeInHierarchy && lastMain.CompareTag("MainCamera"))
                {
                    return lastMain;
                }
                Camera fallback = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        lastMain = c;
                        return c;
                    }
                    if (fallback == null)
                    {
                        fallback = c;
                    }
                }
                return fallback;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f)
            {
                return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
            }
            float x = (local.x / (h * aspect) + 1f) * 0.5f * pixelWidth;
            float y = (local.y / h + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            float x = (position.x / pixelWidth * 2f - 1f) * h * aspect;
            float y = (position.y / pixelHeight * 2f - 1f) * h;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }
}
