// Stand-in for UnityEngine.Physics2D, plain: each fixed step moves the bodies, then each pair of
// overlapping colliders where one has a Rigidbody2D gets OnTriggerEnter2D/Stay2D/Exit2D (if either
// is a trigger) or OnCollisionEnter2D/Stay2D/Exit2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        internal static void Simulate(float deltaTime)
        {
            var components = Engine.LiveComponents(false).ToList();
            foreach (Rigidbody2D body in components.OfType<Rigidbody2D>()) body.Simulate(deltaTime);

            var colliders = components.OfType<Collider2D>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                if ((bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB)) continue;
                if (a.bounds.Intersects(b.bounds)) touching.Add((a, b));
            }
            foreach (var pair in touching) Report(pair, contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            foreach (var pair in contacts.Where(p => !touching.Contains(p)).ToList()) Report(pair, "Exit2D");
            contacts.Clear();
            contacts.UnionWith(touching);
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
