// Stand-in for Unity's UnityEngine: plain 2D physics. Bodies with circle colliders fall and are pushed out of
// solid colliders; trigger contacts send OnTriggerEnter2D/Exit2D; rays find colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        internal Vector2 m_force;

        /// <summary>
        /// A force acts for one step on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            m_force = m_force + force;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>
        /// Distance from a point to the outline, the nearest point of the outline, and whether the point is inside.
        /// Far from the shape only a lower bound of the distance.
        /// </summary>
        internal abstract float Distance(Vector2 point, out Vector2 nearest, out bool inside);

        /// <summary>
        /// How far along a ray of unit direction the shape is met, or -1.
        /// </summary>
        internal abstract float RayDistance(Vector2 origin, Vector2 direction);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// Unlike Unity's CircleCollider2D, no offset is applied here, so the circle is always
        /// centred on the transform position.
        /// </summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override float Distance(Vector2 point, out Vector2 nearest, out bool inside)
        {
            Vector2 center = transform.position;
            Vector2 offset = point - center;
            float r = WorldRadius;
            nearest = center + offset.normalized * r;
            inside = offset.magnitude < r;
            return Mathf.Abs(offset.magnitude - r);
        }

        internal override float RayDistance(Vector2 origin, Vector2 direction)
        {
            Vector2 offset = origin - (Vector2)transform.position;
            float r = WorldRadius;
            float b = Vector2.Dot(offset, direction);
            float c = Vector2.Dot(offset, offset) - r * r;
            if (c <= 0)
            {
                return 0;
            }
            float disc = b * b - c;
            return disc < 0 || b > 0 ? -1 : -b - Mathf.Sqrt(disc);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        private Vector2[] World()
        {
            Vector2[] world = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                world[i] = transform.TransformPoint(points[i]);
            }
            return world;
        }

        private float Bound()
        {
            Vector3 s = transform.lossyScale;
            float bound = 0;
            foreach (Vector2 p in points)
            {
                bound = System.Math.Max(bound, p.magnitude);
            }
            return bound * System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal override float Distance(Vector2 point, out Vector2 nearest, out bool inside)
        {
            nearest = point;
            inside = false;
            float far = (point - (Vector2)transform.position).magnitude - Bound();
            if (far > 0.5f)
            {
                return far;
            }
            Vector2[] w = World();
            float best = float.MaxValue;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                Vector2 edge = w[i] - w[j];
                float t = Mathf.Clamp01(Vector2.Dot(point - w[j], edge) / System.Math.Max(Vector2.Dot(edge, edge), 1e-9f));
                Vector2 q = w[j] + edge * t;
                if ((point - q).magnitude < best)
                {
                    best = (point - q).magnitude;
                    nearest = q;
                }
                if ((w[i].y > point.y) != (w[j].y > point.y) && point.x < w[j].x + (point.y - w[j].y) / (w[i].y - w[j].y) * (w[i].x - w[j].x))
                {
                    inside = !inside;
                }
            }
            return best;
        }

        internal override float RayDistance(Vector2 origin, Vector2 direction)
        {
            Vector2 nearest;
            bool inside;
            Distance(origin, out nearest, out inside);
            if (inside)
            {
                return 0;
            }
            Vector2[] w = World();
            float best = -1;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                Vector2 edge = w[i] - w[j];
                float cross = direction.x * edge.y - direction.y * edge.x;
                if (Mathf.Abs(cross) < 1e-9f)
                {
                    continue;
                }
                Vector2 d = w[j] - origin;
                float t = (d.x * edge.y - d.y * edge.x) / cross;
                float u = (d.x * direction.y - d.y * direction.x) / cross;
                if (t >= 0 && u >= 0 && u <= 1 && (best < 0 || t < best))
                {
                    best = t;
                }
            }
            return best;
        }
    }

    public static class Physics2D
    {
        private const float TOUCH = 0.01f;

        public static Vector2 gravity;

        private static List<KeyValuePair<Collider2D, Collider2D>> s_contacts = new List<KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            s_contacts.Clear();
        }

        private static List<T> All<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.s_objects)
            {
                foreach (Component c in go.m_components)
                {
                    if (c is T && !(c is Behaviour && !((Behaviour)c).enabled))
                    {
                        list.Add((T)(object)c);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Moves the bodies one step, pushes them out of solid colliders, then sends the trigger contacts that began and ended.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = All<Collider2D>();
            List<KeyValuePair<Collider2D, Collider2D>> contacts = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (Rigidbody2D body in All<Rigidbody2D>())
            {
                // A kinematic body does not move here at all, whereas in Unity a kinematic
                // Rigidbody2D still moves by its velocity and ignores only gravity and forces;
                // there is no mass or gravity scale either.
                if (!body.isKinematic)
                {
                    body.velocity = body.velocity + (gravity + body.m_force) * dt;
                    body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                }
                body.m_force = new Vector2(0, 0);
                // Only circle colliders on a body are pushed out of solids or tested against
                // triggers, whereas in Unity colliders of every shape take part.
                foreach (CircleCollider2D own in body.GetComponents<CircleCollider2D>())
                {
                    if (!own.enabled)
                    {
                        continue;
                    }
                    for (int pass = 0; pass < 4 && !body.isKinematic; pass++)
                    {
                        foreach (Collider2D other in colliders)
                        {
                            if (!other.isTrigger && other.gameObject != body.gameObject)
                            {
                                PushOut(body, own, other);
                            }
                        }
                    }
                    foreach (Collider2D other in colliders)
                    {
                        Vector2 nearest;
                        bool inside;
                        if (other.isTrigger && other.gameObject != body.gameObject && (other.Distance(own.transform.position, out nearest, out inside) <= own.WorldRadius + TOUCH || inside))
                        {
                            contacts.Add(new KeyValuePair<Collider2D, Collider2D>(own, other));
                        }
                    }
                }
            }
            // Only enter and exit messages are sent, whereas Unity also sends OnTriggerStay2D and,
            // for solid contacts, OnCollisionEnter2D and its kin.
            foreach (KeyValuePair<Collider2D, Collider2D> pair in contacts)
            {
                if (!s_contacts.Contains(pair))
                {
                    Tell(pair, "OnTriggerEnter2D");
                }
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in s_contacts)
            {
                if (!contacts.Contains(pair))
                {
                    Tell(pair, "OnTriggerExit2D");
                }
            }
            s_contacts = contacts;
        }

        private static void Tell(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            foreach (MonoBehaviour b in pair.Key.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.Send(b, message, pair.Value);
            }
            foreach (MonoBehaviour b in pair.Value.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.Send(b, message, pair.Key);
            }
        }

        /// <summary>
        /// Pushes a circle out of a solid collider by the shortest way; the body loses its velocity into it.
        /// </summary>
        private static void PushOut(Rigidbody2D body, CircleCollider2D own, Collider2D solid)
        {
            Vector2 center = own.transform.position;
            float r = own.WorldRadius;
            Vector2 nearest;
            bool inside;
            float distance = solid.Distance(center, out nearest, out inside);
            if (!inside && distance >= r)
            {
                return;
            }
            Vector2 normal = inside ? (nearest - center).normalized : (center - nearest).normalized;
            body.transform.position = body.transform.position + (Vector3)(normal * (inside ? distance + r : r - distance));
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0)
            {
                body.velocity = body.velocity - normal * into;
            }
        }

        /// <summary>
        /// Unlike Unity's overloads, this has no distance limit or layer mask, and a hit carries
        /// only its collider and distance, with no point or normal.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in All<Collider2D>())
            {
                float distance = c.RayDistance(origin, direction.normalized);
                if (distance >= 0)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = distance });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// Every collider under the ray's point.
        /// </summary>
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray)
        {
            // Only the ray's origin is tested and its direction is ignored, and every hit reports
            // distance 0.
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in All<Collider2D>())
            {
                Vector2 nearest;
                bool inside;
                float distance = c.Distance(ray.origin, out nearest, out inside);
                if (inside || distance < 1e-4f)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = 0 });
                }
            }
            return hits.ToArray();
        }
    }
}
