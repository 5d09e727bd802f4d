// Stand-in for Unity's engine, written from what the scripts under src/ and the example call; not Unity's code.
// Orthographic cameras, box colliders, 2D and 3D raycasts, and OnMouseDown sent to what an enabled camera shows.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float depth;

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        // Enabled cameras, the one drawn on top first: each fills the screen, so it is the one that is seen.
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth).ToArray();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            // The mapping is orthographic whatever fieldOfView holds, and the camera's rotation is
            // never considered.
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f, (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);

        internal static void SendMouseDown(Vector3 mousePosition)
        {
            var camera = allCameras.FirstOrDefault();
            if (camera == null) return;
            var point = camera.ScreenToWorldPoint(mousePosition);
            var hit = Physics.RaycastAll(new Ray(point, Vector3.forward)).Select(c => c.gameObject).FirstOrDefault()
                      ?? Physics2D.Raycast(point, Vector2.zero).collider?.gameObject;
            if (hit == null) return;
            foreach (var behaviour in hit.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList())
                behaviour.SendMessage("OnMouseDown");
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal bool Contains(Vector3 point) => Physics.InBox(transform, size, point);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Contains(Vector2 point) => Physics.InBox(transform, size, point);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics
    {
        internal static bool InBox(Transform box, Vector3 size, Vector3 point)
        {
            var p = box.position;
            var s = box.localScale;
            // Only x and y are tested, so depth and rotation are ignored, unlike Unity's
            // colliders, which have volume.
            return System.Math.Abs(point.x - p.x) <= size.x * s.x / 2f && System.Math.Abs(point.y - p.y) <= size.y * s.y / 2f;
        }

        // The ray looks along +z, as the scene's cameras do.
        internal static Collider[] RaycastAll(Ray ray) =>
            Object.FindObjectsOfType<BoxCollider>().Where(c => c.transform.position.z >= ray.origin.z && c.Contains(ray.origin)).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // The first collider found is taken, not the nearest along the ray as in Unity.
            hitInfo = new RaycastHit { collider = RaycastAll(ray).FirstOrDefault() };
            return hitInfo.collider != null;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && c.Contains(origin)) };
    }
}
