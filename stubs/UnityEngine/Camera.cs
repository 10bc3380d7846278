// Stand-in for Unity's Camera, Physics raycasts, SphereCollider and RectTransformUtility: a plain pinhole
// projection from the camera's transform. Written from this project's callers, not from Unity's code.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        [System.NonSerialized] public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        float Focal { get { return 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Screen.height * 0.5f; } }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            if (orthographic)
            {
                float scale = Screen.height * 0.5f / orthographicSize;
                return new Vector3(Screen.width * 0.5f + p.x * scale, Screen.height * 0.5f + p.y * scale, p.z);
            }
            float depth = p.z == 0 ? 0.0001f : p.z;
            return new Vector3(Screen.width * 0.5f + p.x / depth * Focal, Screen.height * 0.5f + p.y / depth * Focal, p.z);
        }

        /// <summary>
        /// Rays start at the camera's position, or on its plane when orthographic; Unity starts
        /// them on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 screen)
        {
            float x = screen.x - Screen.width * 0.5f, y = screen.y - Screen.height * 0.5f;
            if (orthographic)
            {
                float scale = orthographicSize / (Screen.height * 0.5f);
                return new Ray(transform.position + transform.rotation * new Vector3(x * scale, y * scale, 0), transform.forward);
            }
            return new Ray(transform.position, transform.rotation * new Vector3(x / Focal, y / Focal, 1f));
        }

        /// <summary>The renderer is not rebuilt: a render leaves the target texture blank.</summary>
        public void Render() { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest active, enabled SphereCollider that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            bool found = false;
            foreach (SphereCollider s in Object.FindObjectsOfType<SphereCollider>())
            {
                if (!s.enabled) continue;
                Vector3 scale = s.transform.lossyScale;
                float radius = s.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                Vector3 centre = s.transform.TransformPoint(s.center);
                Vector3 toCentre = centre - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float miss = Vector3.Dot(toCentre, toCentre) - along * along;
                if (miss > radius * radius) continue;
                float distance = along - Mathf.Sqrt(radius * radius - miss);
                // An origin inside the sphere still counts as a hit, at the closest-approach
                // distance when the centre is ahead; Unity's Raycast skips colliders the ray
                // starts inside.
                if (distance < 0) distance = along;
                if (distance < 0 || distance > maxDistance || (found && distance >= hit.distance)) continue;
                found = true;
                hit = new RaycastHit { transform = s.transform, distance = distance };
            }
            return found;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world) { return cam.WorldToScreenPoint(world); }

        /// <summary>
        /// A null cam throws here, and a plane behind the camera still gives true; Unity takes null
        /// as an overlay canvas and returns false for a plane behind.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screen, Camera cam, out Vector3 world)
        {
            Ray ray = cam.ScreenPointToRay(screen);
            Vector3 normal = rect.rotation * Vector3.forward;
            float facing = Vector3.Dot(normal, ray.direction);
            world = Vector3.zero;
            if (Mathf.Abs(facing) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            world = ray.origin + ray.direction * distance;
            return true;
        }
    }
}
