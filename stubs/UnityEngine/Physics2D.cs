// Stand-in for UnityEngine.Physics2D, plain: each fixed step moves the bodies, then each pair of
// overlapping colliders where one has a Rigidbody2D gets OnTriggerEnter2D/Stay2D/Exit2D (if either
// is a trigger) or OnCollisionEnter2D/Stay2D/Exit2D. Casts test the bounds of the enabled colliders
// of active objects on the layers asked, nearest hit first; a cast that starts inside a collider
// hits it at distance 0. The colliders of a body that is not simulated take no part. A body's contacts
// (Rigidbody2D.GetContacts) and a collider's sweep (Collider2D.Cast) are answered here too.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Works out casts, contacts and contact messages from the colliders' bounds each time they are
    /// asked. The static contacts set carries the pairs touching at the end of the last Simulate,
    /// so that the next step can choose Enter or Stay and send Exit for pairs that part. Reset
    /// clears that set and restores the default gravity.
    /// </summary>
    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results,
            float distance = float.PositiveInfinity)
        {
            results.Clear();
            // Of the contact filter only the layer mask is used; Unity also applies the filter's
            // trigger, depth and normal-angle settings.
            results.AddRange(Cast(origin, Vector2.zero, direction, distance, contactFilter.useLayerMask ? contactFilter.layerMask.value : -1));
            return results.Count;
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            int count = 0;
            foreach (RaycastHit2D hit in Cast(origin, Vector2.zero, direction, distance, layerMask).Take(results.Length))
                results[count++] = hit;
            return count;
        }

        /// <summary>Sweeps a box of the given size (the angle is not used: no rotation).</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, size, direction, distance, layerMask).FirstOrDefault();

        /// <summary>Sweeps a box (a ray when size is zero) against each collider's bounds grown by half
        /// the box: the slab test of a ray against a box.</summary>
        private static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Engine.LiveComponents(false).OfType<Collider2D>().Where(Simulated))
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                Bounds b = collider.bounds;
                Vector2 min = (Vector2)b.min - size / 2f, max = (Vector2)b.max + size / 2f;
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit))
                    continue;
                hits.Add(new RaycastHit2D { collider = collider, distance = enter, point = origin + dir * enter });
            }
            return hits.OrderBy(h => h.distance);
        }

        private static bool Slab(float start, float step, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(step) < 1e-8f) return start >= min && start <= max;
            float t1 = (min - start) / step, t2 = (max - start) / step;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        internal static int Contacts(Rigidbody2D body, ContactFilter2D filter, ContactPoint2D[] results)
        {
            int mask = filter.useLayerMask ? filter.layerMask.value : -1, count = 0;
            var colliders = Engine.LiveComponents(false).OfType<Collider2D>().Where(c => c.enabled && Simulated(c)).ToList();
            foreach (Collider2D own in colliders.Where(c => c.attachedRigidbody == body))
            foreach (Collider2D other in colliders.Where(c => c.attachedRigidbody != body && (mask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds a = own.bounds, b = other.bounds;
                if (count == results.Length || !a.Intersects(b)) continue;
                // The normal points from the other collider out along the axis of least overlap.
                float overlapX = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
                float overlapY = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
                Vector2 normal = overlapX < overlapY
                    ? new Vector2(Math.Sign(a.center.x - b.center.x), 0)
                    : new Vector2(0, Math.Sign(a.center.y - b.center.y));
                // Only the normal is filled in here, unlike Unity, which also gives the contact
                // point and both colliders of each contact.
                results[count++] = new ContactPoint2D { normal = normal };
            }
            return count;
        }

        /// <summary>Sweeps the collider's bounds; the colliders of its own body are left out.</summary>
        internal static int Cast(Collider2D self, Vector2 direction, ContactFilter2D filter, RaycastHit2D[] results, float distance)
        {
            Bounds bounds = self.bounds;
            Rigidbody2D body = self.attachedRigidbody;
            int count = 0;
            foreach (RaycastHit2D hit in Cast(bounds.center, bounds.size, direction, distance, filter.useLayerMask ? filter.layerMask.value : -1)
                         .Where(h => h.collider != self && (body == null || h.collider.attachedRigidbody != body)).Take(results.Length))
                results[count++] = hit;
            return count;
        }

        internal static void Simulate(float deltaTime)
        {
            var components = Engine.LiveComponents(false).ToList();
            foreach (Rigidbody2D body in components.OfType<Rigidbody2D>()) body.Simulate(deltaTime);

            var colliders = components.OfType<Collider2D>().Where(c => c.enabled && Simulated(c)).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                // Unlike Unity, body types are not checked here, so two kinematic bodies that
                // overlap still get OnCollision messages; Unity reports kinematic-to-kinematic
                // contacts only when full kinematic contacts are turned on.
                if ((bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB)) continue;
                if (a.bounds.Intersects(b.bounds)) touching.Add((a, b));
            }
            foreach (var pair in touching) Report(pair, contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            foreach (var pair in contacts.Where(p => !touching.Contains(p)).ToList()) Report(pair, "Exit2D");
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        private static bool Simulated(Collider2D collider)
        {
            Rigidbody2D body = collider.attachedRigidbody;
            return body == null || body.simulated;
        }

        private static void Report((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            if (pair.a != null) Notify(pair.a, pair.b, trigger, phase);
            if (pair.b != null) Notify(pair.b, pair.a, trigger, phase);
        }

        private static void Notify(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            object argument = trigger ? other : new Collision2D(other, self);
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Engine.SendToObject(self.gameObject, message, argument);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, argument);
        }

        internal static void Reset()
        {
            contacts.Clear();
            gravity = new Vector2(0, -9.81f);
        }
    }
}
