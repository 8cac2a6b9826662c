// Stand-in for Unity's Material, Renderer, MeshRenderer, LineRenderer, Rendering.ShadowCastingMode and
// AudioSource (stubs/, not Unity's code): nothing is drawn or heard; each keeps the state the scripts set
// and read. A renderer holds one material reference (no per-renderer copy); AudioSource counts its plays.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        Material assigned;
        bool isEnabled = true;

        // material and sharedMaterial are the same reference: setting one sets the other, nothing is copied.
        public Material material { get { return assigned; } set { assigned = value; } }

        public Material sharedMaterial { get { return assigned; } set { assigned = value; } }

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        public bool receiveShadows = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        // A new line has two points, as in Unity.
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class AudioSource : Behaviour
    {
        // How many times Play() was called on this source.
        public int playCount;

        public void Play() { playCount++; }
    }
}
