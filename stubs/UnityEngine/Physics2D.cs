// Stand-in for UnityEngine's 2D physics, plain: units are the game's pixels. Per fixed step, bodies fall with
// gravity (px/s²) and move by their velocity (px/s) in their parent's space; a falling body that meets a collider
// with no body or a kinematic one rests on top of it. Overlapping (or touching) enabled colliders of active objects,
// not of one object or one body, send OnCollisionEnter2D (first step) and OnCollisionStay2D (next steps) to the
// objects of both colliders and of the bodies they belong to. Box sides and rotation are ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Force is defined here; Unity's ForceMode2D also has Impulse.
    /// </summary>
    public enum ForceMode2D { Force }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        /// <summary>
        /// None and FreezePosition are missing here; Unity's RigidbodyConstraints2D defines them as
        /// 0 and 3 (X and Y frozen together).
        /// </summary>
        FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        internal bool _sleeping;

        // force is taken as the change of velocity, in px/s
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += force;
            _sleeping = false;
        }

        public void Sleep()
        {
            _sleeping = true;
            velocity = Vector2.zero;
        }

        public void WakeUp() { _sleeping = false; }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody2D r = t._gameObject.GetComponent<Rigidbody2D>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal Vector2 center { get { return transform.TransformPoint(offset); } }
        internal abstract Vector2 halfExtents { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 halfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 halfExtents { get { return new Vector2(worldRadius, worldRadius); } }
    }

    public struct ContactPoint2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    // What a collision tells the object of otherCollider: collider is the one it met.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        const float Touch = 0.01f;

        // px/s²
        public static Vector2 gravity = new Vector2(0f, -2000f);

        static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void reset() { _contacts.Clear(); }

        internal static void step(float dt)
        {
            List<Collider2D> colliders = Player.all<Collider2D>().Where(c => c.enabled).ToList();
            foreach (Rigidbody2D body in Player.all<Rigidbody2D>().ToList()) move(body, dt, colliders);

            var now = new HashSet<(Collider2D, Collider2D)>();
            var hits = new List<(Collider2D, Collider2D, Vector2, bool)>();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Pairs are tested even when neither collider has a body, so two colliders
                    // without bodies still meet and get messages here; in Unity, static colliders
                    // never collide with each other.
                    if ((bodies[i] != null && bodies[i] == bodies[j]) || a.gameObject == b.gameObject) continue;
                    if (!overlap(a, b, out Vector2 normal)) continue;
                    now.Add((a, b));
                    hits.Add((a, b, normal, _contacts.Contains((a, b)) || _contacts.Contains((b, a))));
                }
            // A pair that stops touching is only dropped from the set, so no OnCollisionExit2D is
            // ever sent, unlike Unity, which sends it when contact ends.
            _contacts = now;
            foreach (var (a, b, normal, stay) in hits)
            {
                string message = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                send(a, b, normal, message);
                send(b, a, -normal, message);
            }
        }

        // to self's object (and its body's object): it met other; normal points from other towards self
        static void send(Collider2D self, Collider2D other, Vector2 normal, string message)
        {
            if (self._destroyed || other._destroyed) return;
            var collision = new Collision2D
            {
                collider = other,
                otherCollider = self,
                contacts = new[] { new ContactPoint2D { collider = other, otherCollider = self, normal = normal } }
            };
            GameObject go = self.gameObject;
            go.SendMessage(message, collision);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, collision);
        }

        static void move(Rigidbody2D body, float dt, List<Collider2D> colliders)
        {
            // A kinematic body does not move by its velocity here; in Unity a kinematic body still
            // moves by its velocity and is only spared gravity and forces.
            if (body.isKinematic || body._sleeping) return;
            RigidbodyConstraints2D c = body.constraints;
            Vector2 v = body.velocity + gravity * dt;
            if ((c & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            body.velocity = v;
            if (v == Vector2.zero) return;

            List<Collider2D> own = colliders.Where(x => x.attachedRigidbody == body).ToList();
            List<float> bottoms = own.Select(x => x.center.y - x.halfExtents.y).ToList();
            Transform t = body.transform;
            t.localPosition += (Vector3)(v * dt);
            if (v.y > 0f) return;

            float lift = 0f;
            for (int k = 0; k < own.Count; k++)
                foreach (Collider2D ground in colliders)
                {
                    Rigidbody2D gb = ground.attachedRigidbody;
                    if (gb == body || (gb != null && !gb.isKinematic)) continue;
                    float top = ground.center.y + ground.halfExtents.y;
                    if (bottoms[k] < top - Touch || !overlap(own[k], ground, out _)) continue;
                    lift = Math.Max(lift, top - (own[k].center.y - own[k].halfExtents.y));
                }
            if (lift <= 0f) return;
            t.position = t.position + new Vector3(0f, lift, 0f);
            body.velocity = new Vector2(v.x, 0f);
        }

        // overlapping or touching; normal points from b towards a
        static bool overlap(Collider2D a, Collider2D b, out Vector2 normal)
        {
            normal = Vector2.up;
            Vector2 ca = a.center, cb = b.center;
            if (a is CircleCollider2D circleA && b is CircleCollider2D circleB)
            {
                Vector2 d = ca - cb;
                if (d.magnitude > circleA.worldRadius + circleB.worldRadius + Touch) return false;
                if (d.sqrMagnitude > 0f) normal = d.normalized;
                return true;
            }
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                bool circleIsA = a is CircleCollider2D;
                Vector2 cc = circleIsA ? ca : cb, bc = circleIsA ? cb : ca;
                Vector2 h = (circleIsA ? b : a).halfExtents;
                float r = ((CircleCollider2D)(circleIsA ? a : b)).worldRadius;
                var closest = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
                Vector2 d = cc - closest;
                if (d.magnitude > r + Touch) return false;
                Vector2 n = d.sqrMagnitude > 0f ? d.normalized : (cc - bc).normalized;
                if (n == Vector2.zero) n = Vector2.up;
                normal = circleIsA ? n : -n;
                return true;
            }
            Vector2 ha = a.halfExtents, hb = b.halfExtents;
            float px = ha.x + hb.x - Math.Abs(ca.x - cb.x), py = ha.y + hb.y - Math.Abs(ca.y - cb.y);
            if (px < -Touch || py < -Touch) return false;
            normal = px < py ? new Vector2(ca.x >= cb.x ? 1f : -1f, 0f) : new Vector2(0f, ca.y >= cb.y ? 1f : -1f);
            return true;
        }
    }
}
