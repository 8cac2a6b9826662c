// Stand-in for Unity's Camera (stubs/, not Unity's code): a perspective camera (field of view 60, the
// screen's aspect) whose ScreenPointToRay, WorldToScreenPoint and ScreenToWorldPoint agree. Render() only
// fills the target texture with the background colour: the renderer is not rebuilt.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                return Engine.Active().Where(g => g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>
        /// This always maps over the full screen with a perspective projection. There is no
        /// orthographic mode and no viewport rect, both of which Unity's camera applies.
        /// </summary>
        Vector3 LocalDirection(Vector3 screen)
        {
            float x = (screen.x / Screen.width * 2f - 1f) * TanHalf * aspect;
            float y = (screen.y / Screen.height * 2f - 1f) * TanHalf;
            return new Vector3(x, y, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * LocalDirection(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (LocalDirection(position) * position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            float x = (local.x / (z * TanHalf * aspect) + 1f) * 0.5f * Screen.width;
            float y = (local.y / (z * TanHalf) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, z);
        }

        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1920 by 1080 and can be assigned. In Unity, Screen.width and height
        /// are read-only and report the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }
}
