// Stand-in for Unity's Ray (stubs/, not Unity's code): an origin and a unit direction, as the camera and
// physics stand-ins make and read it.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }
}
