// A plain stand-in for the Unity engine's 2D physics, written from what src/ and the example call.
// Bodies have mass 1 and no gravity; colliders are circles and axis-aligned boxes centred on their
// transform. When two active colliders start to overlap, OnTriggerEnter2D goes to both sides.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force; }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 halfSize { get { return Vector2.zero; } }
        internal virtual float rounding { get { return 0f; } }

        // Each shape is a box grown by a rounding radius: a circle is a box of no size.
        internal bool Overlaps(Vector2 centre, Vector2 half, float round)
        {
            Vector2 d = (Vector2)transform.position - centre;
            float dx = Math.Max(0f, Math.Abs(d.x) - halfSize.x - half.x);
            float dy = Math.Max(0f, Math.Abs(d.y) - halfSize.y - half.y);
            return dx * dx + dy * dy <= (rounding + round) * (rounding + round);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float rounding { get { return radius; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 halfSize { get { return size * 0.5f; } }
    }

    public struct RaycastHit2D
    {
        readonly Collider2D mCollider;

        internal RaycastHit2D(Collider2D collider) { mCollider = collider; }

        public Transform transform { get { return mCollider?.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.mCollider != null; }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders()
        {
            return Engine.activeObjects.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
        }

        /// <summary>
        /// The first active collider that the ray meets, in steps of 0.01; a zero direction, such
        /// as z in 2D, gives the collider that holds the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            direction.Normalize();
            List<Collider2D> colliders = Colliders();
            int steps = direction.x == 0f && direction.y == 0f ? 0 : (int)(distance * 100f);
            for (int i = 0; i <= steps; i++)
            {
                Collider2D hit = colliders.FirstOrDefault(c => c.Overlaps(origin + direction * (i / 100f), Vector2.zero, 0f));
                if (hit != null)
                    return new RaycastHit2D(hit);
            }
            return new RaycastHit2D(null);
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.activeObjects.SelectMany(g => g.GetComponents<Rigidbody2D>()))
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            List<Collider2D> colliders = Colliders();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.Overlaps(b.transform.position, b.halfSize, b.rounding) && touching.Add((a, b)) && !contacts.Contains((a, b)))
                    {
                        Trigger(a, b);
                        Trigger(b, a);
                    }
                }
            }
            contacts = touching;
        }

        static void Trigger(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.GetComponents<MonoBehaviour>())
                behaviour.Send("OnTriggerEnter2D", other);
        }
    }
}
