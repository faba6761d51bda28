// Stand-in for Unity's physics step (UnityEngine.Physics.Simulate), run by the engine loop after
// each fixed step: moves non-kinematic rigidbodies by their velocity (gravity included), pushes
// each out of the solid colliders it came to overlap, along the contact normal, and takes away
// the part of its velocity into them (no friction, no bounce; kinematic bodies and static
// colliders are not moved, a moving kinematic body pushes what rests on it); then finds the
// touching collider pairs (world bounds, true spheres) and sends OnTriggerEnter/Stay/Exit and
// OnCollisionEnter/Stay/Exit as Unity does, by comparison with the previous step, a collision
// with the relative velocity of the impact.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An unordered pair of colliders, compared by reference.</summary>
    internal readonly struct ColliderPair : IEquatable<ColliderPair>
    {
        public readonly Collider a;
        public readonly Collider b;

        public ColliderPair(Collider a, Collider b)
        {
            this.a = a;
            this.b = b;
        }

        public bool Equals(ColliderPair other)
        {
            return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
        }

        public override bool Equals(object obj) => obj is ColliderPair p && Equals(p);

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a)
                ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
        }
    }

    public static partial class Physics
    {
        /// <summary>Contact offset of solid pairs: touching within this gap counts as a contact.</summary>
        const float ContactOffset = 0.01f;

        enum PairKind
        {
            None,
            Trigger,
            Collision
        }

        /// <summary>The pairs that touched at the end of the previous step, with their kind.</summary>
        static readonly Dictionary<ColliderPair, PairKind> touching = new Dictionary<ColliderPair, PairKind>();

        /// <summary>This step's impacts: the collider pushed out and its body's velocity relative to the other's before.</summary>
        static readonly Dictionary<ColliderPair, (Collider self, Vector3 velocity)> impacts = new Dictionary<ColliderPair, (Collider, Vector3)>();

        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Integrate(step);
            }

            var live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.IsLive)
                {
                    live.Add(c);
                }
            }
            int count = live.Count;
            var bodies = new Rigidbody[count];
            var boxes = new Bounds[count];
            for (int i = 0; i < count; i++)
            {
                bodies[i] = live[i].attachedRigidbody;
                boxes[i] = live[i].bounds;
            }

            impacts.Clear();
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < count; j++)
                {
                    if (bodies[i] != null && !bodies[i].isKinematic && i != j)
                    {
                        Separate(i, j, live, bodies, boxes);
                    }
                }
            }

            var now = new Dictionary<ColliderPair, PairKind>();
            var order = new List<ColliderPair>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    PairKind kind = KindOf(live[i], bodies[i], live[j], bodies[j]);
                    if (kind == PairKind.None)
                    {
                        continue;
                    }
                    float margin = kind == PairKind.Collision ? ContactOffset : 0f;
                    if (!Touching(live[i], boxes[i], live[j], boxes[j], margin))
                    {
                        continue;
                    }
                    var pair = new ColliderPair(live[i], live[j]);
                    now[pair] = kind;
                    order.Add(pair);
                }
            }

            var messages = new List<(ColliderPair pair, PairKind kind, string phase)>();
            foreach (var old in touching)
            {
                if (now.TryGetValue(old.Key, out PairKind kind) && kind == old.Value)
                {
                    continue;
                }
                // Unity sends no exit for a collider that was destroyed, disabled or deactivated.
                if (old.Key.a.IsLive && old.Key.b.IsLive)
                {
                    messages.Add((old.Key, old.Value, "Exit"));
                }
            }
            foreach (ColliderPair pair in order)
            {
                PairKind kind = now[pair];
                bool stays = touching.TryGetValue(pair, out PairKind before) && before == kind;
                messages.Add((pair, kind, stays ? "Stay" : "Enter"));
            }

            touching.Clear();
            foreach (var entry in now)
            {
                touching[entry.Key] = entry.Value;
            }

            foreach (var m in messages)
            {
                Send(m.pair.a, m.pair.b, m.kind, m.phase);
                Send(m.pair.b, m.pair.a, m.kind, m.phase);
            }
        }

        /// <summary>Pushes the non-kinematic body of collider i out of collider j along the contact
        /// normal (each half of the way when j's body moves freely too) and takes away the part of
        /// their velocity into each other.</summary>
        static void Separate(int i, int j, List<Collider> live, Rigidbody[] bodies, Bounds[] boxes)
        {
            Rigidbody body = bodies[i];
            Rigidbody other = bodies[j];
            if (KindOf(live[i], body, live[j], other) != PairKind.Collision
                || !Overlap(boxes[i].min, boxes[i].max, boxes[j].min, boxes[j].max, 0f)
                || !Depth(live[i], live[j], out Vector3 normal, out float depth))
            {
                return;
            }
            bool both = other != null && !other.isKinematic;
            float share = both ? 0.5f : 1f;
            Move(body, normal * (depth * share), live, bodies, boxes);
            if (both)
            {
                Move(other, normal * (-depth * share), live, bodies, boxes);
            }
            Vector3 relative = body.velocity - (other != null ? other.velocity : Vector3.zero);
            float into = Vector3.Dot(relative, normal);
            if (into < 0)
            {
                impacts[new ColliderPair(live[i], live[j])] = (live[i], relative);
                body.velocity -= normal * (into * share);
                if (both)
                {
                    other.velocity += normal * (into * share);
                }
            }
        }

        static void Move(Rigidbody body, Vector3 by, List<Collider> live, Rigidbody[] bodies, Bounds[] boxes)
        {
            body.transform.position += by;
            for (int k = 0; k < bodies.Length; k++)
            {
                if (ReferenceEquals(bodies[k], body))
                {
                    boxes[k] = live[k].bounds;
                }
            }
        }

        /// <summary>How deep a reaches into b, along the normal from b's surface point nearest a's
        /// centre (by the bounds when that centre is inside b).</summary>
        static bool Depth(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            ShapePose pose = a.CurrentPose;
            Vector3 centre = a.Centre(pose);
            Vector3 away = centre - b.ClosestPoint(centre);
            float distance = away.magnitude;
            if (distance < 1e-6f)
            {
                return Penetration(a, pose, b, b.CurrentPose, out normal, out depth);
            }
            normal = away / distance;
            depth = a.Reach(pose, normal) - distance;
            return depth > 0;
        }

        /// <summary>Whether the pair reports triggers, collisions or nothing, by Unity's rules.</summary>
        static PairKind KindOf(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
        {
            if (ra == null && rb == null)
            {
                return PairKind.None;
            }
            if (ra != null && ReferenceEquals(ra, rb))
            {
                return PairKind.None;
            }
            if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions))
            {
                return PairKind.None;
            }
            if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
            {
                return PairKind.None;
            }
            if (a.isTrigger || b.isTrigger)
            {
                return PairKind.Trigger;
            }
            if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
            {
                return PairKind.Collision;
            }
            return PairKind.None;
        }

        static bool Touching(Collider a, Bounds ba, Collider b, Bounds bb, float margin)
        {
            if (!Overlap(ba.min, ba.max, bb.min, bb.max, margin))
            {
                return false;
            }
            if (a.IsSphere || b.IsSphere)
            {
                Collider sphere = a.IsSphere ? a : b;
                Collider other = a.IsSphere ? b : a;
                sphere.GetWorldSphere(sphere.CurrentPose, out Vector3 centre, out float radius);
                Vector3 p = other.ClosestPoint(centre);
                float reach = radius + margin;
                return (p - centre).sqrMagnitude < reach * reach;
            }
            if (margin == 0f)
            {
                // Triggers need a real overlap, not faces that just meet.
                for (int i = 0; i < 3; i++)
                {
                    if (ba.min[i] >= bb.max[i] || bb.min[i] >= ba.max[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>Sends one message about the pair to self's GameObject and, if elsewhere, to its
        /// rigidbody's GameObject.</summary>
        static void Send(Collider self, Collider other, PairKind kind, string phase)
        {
            if (self == null || other == null)
            {
                return;
            }
            object arg;
            string method;
            if (kind == PairKind.Trigger)
            {
                method = "OnTrigger" + phase;
                arg = other;
            }
            else
            {
                method = "OnCollision" + phase;
                arg = MakeCollision(self, other, phase == "Exit");
            }
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            GameObject bodyGo = body != null ? body.gameObject : null;
            if (go != null)
            {
                go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            }
            if (bodyGo != null && !ReferenceEquals(bodyGo, go))
            {
                bodyGo.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>The report self receives about other: one contact on other's surface, the normal
        /// pointing from other toward self, and other's velocity relative to self's (at the impact,
        /// when there was one this step).</summary>
        static Collision MakeCollision(Collider self, Collider other, bool exit)
        {
            Rigidbody selfBody = self.attachedRigidbody;
            Rigidbody otherBody = other.attachedRigidbody;
            Vector3 relative = (otherBody != null ? otherBody.velocity : Vector3.zero)
                - (selfBody != null ? selfBody.velocity : Vector3.zero);
            if (impacts.TryGetValue(new ColliderPair(self, other), out var impact))
            {
                relative = ReferenceEquals(impact.self, self) ? -impact.velocity : impact.velocity;
            }
            if (exit)
            {
                return new Collision(other, relative, new ContactPoint[0]);
            }
            Contact(self, other, out Vector3 point, out Vector3 normal);
            var contact = new ContactPoint();
            contact.m_Point = point;
            contact.m_Normal = normal;
            return new Collision(other, relative, new[] { contact });
        }

        /// <summary>One contact, the same point for both sides: midway between the two surfaces.</summary>
        static void Contact(Collider self, Collider other, out Vector3 point, out Vector3 normal)
        {
            if (self.IsSphere || other.IsSphere)
            {
                Vector3 selfSurface;
                Vector3 otherSurface;
                if (self.IsSphere && other.IsSphere)
                {
                    self.GetWorldSphere(self.CurrentPose, out Vector3 sc, out float sr);
                    other.GetWorldSphere(other.CurrentPose, out Vector3 oc, out float orad);
                    normal = Direction(sc - oc);
                    selfSurface = sc - normal * sr;
                    otherSurface = oc + normal * orad;
                }
                else if (self.IsSphere)
                {
                    self.GetWorldSphere(self.CurrentPose, out Vector3 sc, out float sr);
                    otherSurface = other.ClosestPoint(sc);
                    Vector3 away = sc - otherSurface;
                    normal = Direction(away.sqrMagnitude > 1e-12f ? away : sc - other.bounds.center);
                    selfSurface = sc - normal * sr;
                }
                else
                {
                    other.GetWorldSphere(other.CurrentPose, out Vector3 oc, out float orad);
                    selfSurface = self.ClosestPoint(oc);
                    Vector3 toward = selfSurface - oc;
                    normal = Direction(toward.sqrMagnitude > 1e-12f ? toward : self.bounds.center - oc);
                    otherSurface = oc + normal * orad;
                }
                point = (selfSurface + otherSurface) * 0.5f;
                return;
            }
            Bounds a = self.bounds;
            Bounds b = other.bounds;
            point = Vector3.zero;
            normal = Vector3.zero;
            float best = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = Math.Max(a.min[i], b.min[i]);
                float hi = Math.Min(a.max[i], b.max[i]);
                point[i] = (lo + hi) * 0.5f;
                float depth = Math.Min(b.max[i] - a.min[i], a.max[i] - b.min[i]);
                if (depth < best)
                {
                    best = depth;
                    axis = i;
                }
            }
            float upDepth = b.max[axis] - a.min[axis];
            float downDepth = a.max[axis] - b.min[axis];
            bool above = upDepth <= downDepth;
            normal[axis] = above ? 1f : -1f;
            point[axis] = above ? (b.max[axis] + a.min[axis]) * 0.5f : (b.min[axis] + a.max[axis]) * 0.5f;
        }

        static Vector3 Direction(Vector3 v) => v.sqrMagnitude > 1e-12f ? v.normalized : Vector3.up;
    }
}
