// Stand-in for Unity's physics: sphere colliders, a raycast against them, and the collision
// data a host hands to OnCollisionEnter. Nothing moves or collides by itself.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider { get; }
        public ContactPoint[] contacts { get; }

        public Collision(Collider collider, Vector3 point, Vector3 normal)
        {
            this.collider = collider;
            contacts = new[] { new ContactPoint { point = point, normal = normal } };
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        static string[] layers;

        /// <summary>
        /// The layer's number in the game's layer settings (ProjectSettings/TagManager.asset), or -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                // Unlike Unity, which keeps layer names in its built-in project settings, this
                // stub reads them once from TagManager.asset beside the program and keeps them for
                // later calls.
                string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"));
                int start = Array.FindIndex(lines, l => l.Trim() == "layers:") + 1;
                layers = new string[32];
                for (int i = 0; i < 32 && start + i < lines.Length && lines[start + i].TrimStart().StartsWith("-"); i++)
                    layers[i] = lines[start + i].Trim().Substring(1).Trim();
            }
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
        }

        /// <summary>
        /// The trigger setting is ignored here; in Unity it decides whether trigger colliders can
        /// be hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(origin, direction, maxDistance, layerMask, out RaycastHit hit);
        }

        /// <summary>
        /// The nearest enabled sphere collider of an active object on the mask that the ray enters.
        /// </summary>
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in Runtime.objects)
            {
                // Only sphere colliders are hit in this stub; Unity's raycast tests every collider
                // type.
                SphereCollider sphere = go.GetComponent<SphereCollider>();
                if (sphere == null || !sphere.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                Vector3 center = go.transform.position;
                Vector3 m = origin - center;
                float b = m.x * d.x + m.y * d.y + m.z * d.z;
                float c = m.x * m.x + m.y * m.y + m.z * m.z - sphere.radius * sphere.radius;
                float disc = b * b - c;
                float t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
                if (c <= 0 || disc < 0 || t < 0 || t > best)
                    continue;
                best = t;
                found = true;
                hitInfo.point = origin + d * t;
                hitInfo.normal = (hitInfo.point - center).normalized;
            }
            return found;
        }
    }
}
