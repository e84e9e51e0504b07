// Stand-in for Unity's Physics: gravity, the queries, and a plain fixed step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        const float Skin = 0.02f;
        const float LimbSpring = 900f;
        const float LimbDamper = 60f;
        const float LimbSlack = 0.05f;
        const float Friction = 0.6f;
        const float GroundSpinKeep = 0.9f;
        const float BounceThreshold = 2f;
        const int IgnoreRaycastLayer = 2;

        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly bool[,] ignored = new bool[32, 32];

        struct Body
        {
            public Rigidbody rb;
            public int parent;      // the nearest body above, -1 for a root
            public int root;
            public int depth;
            public Vector3 start;   // position at the start of the step
            public float treeMass;  // the mass of this body and the limbs below it
            public bool held;       // kept in place by a locked ConfigurableJoint
            public bool lone;       // a root with no limbs: a bullet, a weapon, a crate
            public float firstHit;  // lone bodies: when in the step it first reached another body
            public Vector3 push;    // roots: how far static geometry moved it this step
        }

        struct Shape
        {
            public Collider col;
            public int body;        // -1 for static geometry
            public int root;
            public int layer;
            public Vector3 min, max, move;
            public Vector3 sweptMin, sweptMax;  // the box over its own move, for a quick test
        }

        sealed class Contact
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public int shapeA, shapeB;
            public Vector3 point, normal, velocityA, velocityB;   // normal points toward a
            public float time;      // when in the step they met, 0 to 1
            public bool stay;
        }

        readonly struct Pair : IEquatable<Pair>
        {
            readonly Collider a, b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o) =>
                ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        static Body[] bodies = new Body[64];
        static int bodyCount;
        static readonly Dictionary<Rigidbody, int> bodyIndex = new Dictionary<Rigidbody, int>();
        static Shape[] shapes = new Shape[256];
        static int shapeCount;
        static Dictionary<Pair, Contact> previous = new Dictionary<Pair, Contact>();
        static Dictionary<Pair, Contact> current = new Dictionary<Pair, Contact>();
        static readonly List<Contact> touching = new List<Contact>();
        static ConfigurableJoint[] joints = new ConfigurableJoint[0];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        // Hits the nearest collider box in front of the ray; boxes the ray starts inside are skipped, as in Unity.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.gameObject.layer == IgnoreRaycastLayer) continue;
                // Each collider is tested as its axis-aligned world box, unlike Unity, which tests
                // the collider's true shape, so a rotated box is hit on its larger bounds.
                c.GetBox(out Vector3 min, out Vector3 max);
                if (RayBox(ray.origin, ray.direction, min, max, out float t) && t <= best)
                {
                    best = t;
                    hit = true;
                }
            }
            // Only the point is set in this stub; the collider, normal and distance that Unity
            // fills in stay at their defaults.
            if (hit) hitInfo.point = ray.origin + ray.direction * best;
            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                // The sphere is tested against the collider's axis-aligned box, unlike Unity,
                // which tests the collider's own shape.
                c.GetBox(out Vector3 min, out Vector3 max);
                Vector3 closest = Vector3.Max(min, Vector3.Min(max, position));
                if ((closest - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        // Forgets every contact and the ignored layer pairs.
        internal static void Reset()
        {
            previous.Clear();
            current.Clear();
            touching.Clear();
            joints = new ConfigurableJoint[0];
            bodyIndex.Clear();
            Array.Clear(bodies);
            Array.Clear(shapes);
            Array.Clear(ignored);
        }

        // One fixed step: move the bodies, hold jointed ones, find contacts, push bodies out of
        // static geometry, then send OnCollisionExit, OnCollisionEnter and OnCollisionStay.
        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            GatherBodies();
            ShareJointPushes();
            int maxDepth = 0;
            for (int i = 0; i < bodyCount; i++)
            {
                if (bodies[i].parent < 0) MoveRoot(bodies[i].rb, dt);
                else maxDepth = Math.Max(maxDepth, bodies[i].depth);
            }
            for (int d = 1; d <= maxDepth; d++)
            {
                for (int i = 0; i < bodyCount; i++)
                {
                    if (bodies[i].depth == d) MoveLimb(i, dt);
                }
            }
            HoldJoints();
            GatherShapes();
            FindContacts();
            PushOutOfStatic();
            Deliver();
        }

        static void GatherBodies()
        {
            Rigidbody[] found = Object.FindObjectsOfType<Rigidbody>();
            bodyCount = found.Length;
            if (bodies.Length < bodyCount) bodies = new Body[bodyCount * 2];
            bodyIndex.Clear();
            for (int i = 0; i < bodyCount; i++)
            {
                bodies[i] = new Body { rb = found[i], parent = -1, root = i, start = found[i].transform.position, lone = true };
                bodyIndex[found[i]] = i;
            }
            for (int i = 0; i < bodyCount; i++)
            {
                for (Transform t = bodies[i].rb.transform.parent; t != null; t = t.parent)
                {
                    Rigidbody above = t.GetComponent<Rigidbody>();
                    if (above != null && bodyIndex.TryGetValue(above, out int j))
                    {
                        bodies[i].parent = j;
                        break;
                    }
                }
            }
            for (int i = 0; i < bodyCount; i++)
            {
                float mass = bodies[i].rb.isKinematic ? 0f : Math.Max(bodies[i].rb.mass, 0f);
                bodies[i].treeMass += mass;
                int r = i, depth = 0;
                while (bodies[r].parent >= 0 && depth <= bodyCount)
                {
                    r = bodies[r].parent;
                    bodies[r].treeMass += mass;
                    depth++;
                }
                bodies[i].root = r;
                bodies[i].depth = depth;
                if (depth > 0) bodies[r].lone = false;
            }
        }

        static float Slow(float drag, float dt) => 1f / (1f + Math.Max(drag, 0f) * dt);

        static Vector3 Cap(Vector3 w, float max) => w.sqrMagnitude > max * max ? w.normalized * max : w;

        static void Turn(Transform t, Vector3 w, float dt)
        {
            float speed = w.magnitude;
            if (speed > 1e-6f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w) * t.rotation;
        }

        static void MoveRoot(Rigidbody rb, float dt)
        {
            if (rb.isKinematic) return;
            Vector3 v = rb.velocity;
            if (rb.useGravity) v += gravity * dt;
            v *= Slow(rb.drag, dt);
            rb.velocity = v;
            Transform t = rb.transform;
            t.position += v * dt;
            Vector3 w = Cap(rb.angularVelocity, rb.maxAngularVelocity) * Slow(rb.angularDrag, dt);
            rb.angularVelocity = w;
            Turn(t, w, dt);
        }

        // A limb moves by its own velocity (its parents carry it too) and a stiff damped spring,
        // solved implicitly, pulls it back to its rest pose under its parent. It cannot stray
        // further than its rest offset plus a little. At that limit it follows its parent, and
        // the push of its own motion goes to the parent, which shares it with the limbs below it.
        static void MoveLimb(int i, float dt)
        {
            Rigidbody rb = bodies[i].rb;
            Transform t = rb.transform;
            Transform pt = t.parent;
            if (!rb.hasRest)
            {
                rb.hasRest = true;
                rb.restLocalPosition = t.localPosition;
                rb.restLocalRotation = t.localRotation;
            }
            if (rb.isKinematic) return;
            Rigidbody p = bodies[bodies[i].parent].rb;
            float k = LimbSpring, c = LimbDamper, solve = 1f + c * dt + k * dt * dt;

            Vector3 wp = p.angularVelocity;
            Quaternion restRotation = pt.rotation * rb.restLocalRotation;
            (restRotation * Quaternion.Inverse(t.rotation)).ToAngleAxis(out float angle, out Vector3 axis);
            if (angle > 180f) angle -= 360f;
            Vector3 towardRest = axis * (angle * Mathf.Deg2Rad);
            Vector3 w = rb.angularVelocity * Slow(rb.angularDrag, dt);
            Vector3 wr = (w - wp + towardRest * (k * dt)) / solve;
            w = Cap(wp + wr, rb.maxAngularVelocity);
            rb.angularVelocity = w;
            Turn(t, w - wp, dt);

            Vector3 vp = p.velocity;
            Vector3 v = rb.velocity;
            if (rb.useGravity) v += gravity * dt;
            v *= Slow(rb.drag, dt);
            Vector3 rest = pt.TransformPoint(rb.restLocalPosition);
            Vector3 pos = t.position;
            Vector3 u = (v - vp - (pos - rest) * (k * dt)) / solve;
            pos += u * dt;
            Vector3 off = pos - rest;
            float limit = (rest - pt.position).magnitude + LimbSlack;
            if (off.sqrMagnitude > limit * limit)
            {
                Vector3 n = off.normalized;
                pos = rest + n * limit;
                float outward = Vector3.Dot(u, n);
                if (outward > 0f)
                {
                    u -= n * outward;
                    float own = Math.Min(outward, Math.Max(0f, Vector3.Dot(v, n)));
                    float parentMass = bodies[bodies[i].parent].treeMass;
                    if (own > 0f && !p.isKinematic && parentMass > 0f)
                        p.velocity += n * (own * bodies[i].treeMass / parentMass);
                }
            }
            t.position = pos;
            rb.velocity = vp + u;
        }

        // A jointed pair moves as one: what pushed either since the last step pushes both.
        static void ShareJointPushes()
        {
            joints = Object.FindObjectsOfType<ConfigurableJoint>();
            foreach (ConfigurableJoint j in joints)
            {
                if (!Jointed(j, out Rigidbody own, out Rigidbody held)) continue;
                if (!own.isKinematic && !held.isKinematic && own.mass + held.mass > 0f)
                    own.velocity += (held.velocity - own.velocity) * (held.mass / (own.mass + held.mass));
                if (!held.isKinematic) held.velocity = own.velocity;
            }
        }

        static bool Jointed(ConfigurableJoint j, out Rigidbody own, out Rigidbody held)
        {
            held = j.connectedBody;
            own = j.GetComponent<Rigidbody>();
            return j.PositionLocked && held != null && held.gameObject.activeInHierarchy && own != null;
        }

        static void HoldJoints()
        {
            foreach (ConfigurableJoint j in joints)
            {
                if (j == null || !Jointed(j, out Rigidbody own, out Rigidbody held)) continue;
                held.transform.position = own.transform.TransformPoint(j.anchor);
                if (!held.isKinematic) held.velocity = own.velocity;
                if (bodyIndex.TryGetValue(held, out int i)) bodies[i].held = true;
            }
        }

        static void GatherShapes()
        {
            Collider[] found = Object.FindObjectsOfType<Collider>();
            if (shapes.Length < found.Length) shapes = new Shape[found.Length * 2];
            shapeCount = 0;
            foreach (Collider c in found)
            {
                if (!c.enabled) continue;
                Rigidbody rb = c.attachedRigidbody;
                int bi = -1;
                if (rb != null && bodyIndex.TryGetValue(rb, out int index)) bi = index;
                c.GetBox(out Vector3 min, out Vector3 max);
                Vector3 move = bi >= 0 ? rb.transform.position - bodies[bi].start : Vector3.zero;
                shapes[shapeCount++] = new Shape
                {
                    col = c,
                    body = bi,
                    root = bi >= 0 ? bodies[bi].root : -1,
                    layer = c.gameObject.layer & 31,
                    min = min,
                    max = max,
                    move = move,
                    sweptMin = Vector3.Min(min, min - move),
                    sweptMax = Vector3.Max(max, max - move),
                };
            }
        }

        static bool Touch(in Vector3 aMin, in Vector3 aMax, in Vector3 bMin, in Vector3 bMax) =>
            aMin.x <= bMax.x + Skin && bMin.x <= aMax.x + Skin &&
            aMin.y <= bMax.y + Skin && bMin.y <= aMax.y + Skin &&
            aMin.z <= bMax.z + Skin && bMin.z <= aMax.z + Skin;

        // Touching pairs, found with a's box swept over its move relative to b's.
        static void FindContacts()
        {
            current.Clear();
            touching.Clear();
            for (int i = 0; i < shapeCount; i++)
            {
                ref Shape a = ref shapes[i];
                for (int j = i + 1; j < shapeCount; j++)
                {
                    ref Shape b = ref shapes[j];
                    // Only pairs where both sides are static are skipped, so a kinematic body
                    // still gets contacts with static geometry and with other kinematic bodies,
                    // pairs for which Unity sends no collision messages.
                    if (a.body < 0 && b.body < 0) continue;
                    if (a.root >= 0 && a.root == b.root) continue;
                    if (ignored[a.layer, b.layer]) continue;
                    if (!Touch(a.sweptMin, a.sweptMax, b.sweptMin, b.sweptMax)) continue;
                    Vector3 rel = a.move - b.move;
                    Vector3 startMin = a.min - rel, startMax = a.max - rel;
                    Vector3 sweptMin = Vector3.Min(a.min, startMin), sweptMax = Vector3.Max(a.max, startMax);
                    if (!Touch(sweptMin, sweptMax, b.min, b.max)) continue;

                    var key = new Pair(a.col, b.col);
                    if (previous.TryGetValue(key, out Contact contact)) contact.stay = true;
                    else contact = new Contact { stay = false };
                    contact.a = a.col;
                    contact.b = b.col;
                    contact.shapeA = i;
                    contact.shapeB = j;
                    contact.bodyA = a.body >= 0 ? bodies[a.body].rb : null;
                    contact.bodyB = b.body >= 0 ? bodies[b.body].rb : null;
                    contact.velocityA = contact.bodyA != null ? contact.bodyA.velocity : Vector3.zero;
                    contact.velocityB = contact.bodyB != null ? contact.bodyB.velocity : Vector3.zero;
                    // One point per pair, the middle of the overlap of a's swept box and b's box,
                    // where Unity may report several contact points.
                    contact.point = (Vector3.Max(sweptMin, b.min) + Vector3.Min(sweptMax, b.max)) * 0.5f;
                    contact.time = Separation(startMin, startMax, a.min, a.max, b.min, b.max, out int axis, out float side);
                    Vector3 normal = Vector3.zero;
                    normal[axis] = side;
                    contact.normal = normal;
                    current[key] = contact;
                    touching.Add(contact);
                }
            }
            KeepFirstHits();
        }

        // A lone body that newly reaches several bodies in one step reaches only the first: it
        // would have bounced off that one, so a bullet or grenade hits one limb, not all it crossed.
        static void KeepFirstHits()
        {
            for (int i = 0; i < bodyCount; i++) bodies[i].firstHit = float.PositiveInfinity;
            foreach (Contact c in touching)
            {
                if (c.stay || c.bodyA == null || c.bodyB == null) continue;
                ref Body a = ref bodies[shapes[c.shapeA].body];
                ref Body b = ref bodies[shapes[c.shapeB].body];
                if (a.lone) a.firstHit = Math.Min(a.firstHit, c.time);
                if (b.lone) b.firstHit = Math.Min(b.firstHit, c.time);
            }
            touching.RemoveAll(c =>
            {
                if (c.stay || c.bodyA == null || c.bodyB == null) return false;
                ref Body a = ref bodies[shapes[c.shapeA].body];
                ref Body b = ref bodies[shapes[c.shapeB].body];
                if ((!a.lone || c.time <= a.firstHit + 1e-4f) && (!b.lone || c.time <= b.firstHit + 1e-4f)) return false;
                current.Remove(new Pair(c.a, c.b));
                return true;
            });
        }

        // The axis and side (+1 or -1) along which box a, which moved from start to now, meets
        // box b: where a came in from, if it started clear of b; else the axis of least overlap.
        // Returns when in the move they met (0 when a started touching b).
        static float Separation(Vector3 startMin, Vector3 startMax, Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax,
            out int axis, out float side)
        {
            axis = -1;
            side = 1f;
            float latest = -1f;
            for (int k = 0; k < 3; k++)
            {
                float travel, gap, s;
                if (startMin[k] >= bMax[k])
                {
                    travel = startMin[k] - aMin[k];
                    gap = startMin[k] - bMax[k];
                    s = 1f;
                }
                else if (startMax[k] <= bMin[k])
                {
                    travel = aMax[k] - startMax[k];
                    gap = bMin[k] - startMax[k];
                    s = -1f;
                }
                else continue;
                if (travel <= 0f || gap > travel) continue;
                float t = gap / travel;
                if (t > latest)
                {
                    latest = t;
                    axis = k;
                    side = s;
                }
            }
            if (axis >= 0) return latest;
            float least = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                float down = aMax[k] - bMin[k], up = bMax[k] - aMin[k];
                float pen = Math.Min(down, up);
                if (pen < least)
                {
                    least = pen;
                    axis = k;
                    side = up <= down ? 1f : -1f;
                }
            }
            return 0f;
        }

        static float Bounciness(Collider a, Collider b) =>
            ((a.material != null ? a.material.bounciness : 0f) + (b.material != null ? b.material.bounciness : 0f)) * 0.5f;

        // A free root body whose collider (its limbs' included) is in static geometry moves out
        // and loses its velocity into it (or bounces back by the colliders' bounciness). Ground
        // (an upward push) also brakes its sliding and spinning; walls and ceilings do not.
        static void PushOutOfStatic()
        {
            foreach (Contact c in touching)
            {
                // Only a body against static geometry is resolved here: a contact between two
                // bodies moves and slows neither of them, unlike Unity, and only leads to
                // messages.
                if ((c.bodyA != null) == (c.bodyB != null)) continue;
                bool aMoves = c.bodyA != null;
                ref Shape d = ref shapes[aMoves ? c.shapeA : c.shapeB];
                ref Shape s = ref shapes[aMoves ? c.shapeB : c.shapeA];
                ref Body root = ref bodies[d.root];
                if (root.rb.isKinematic || root.held) continue;
                Vector3 min = d.min + root.push, max = d.max + root.push;
                Separation(d.min - d.move, d.max - d.move, min, max, s.min, s.max, out int axis, out float side);
                float depth = side > 0f ? s.max[axis] - min[axis] : s.min[axis] - max[axis];
                if (depth * side <= 0f) continue;
                Vector3 shift = Vector3.zero;
                shift[axis] = depth;
                root.rb.transform.position += shift;
                root.push += shift;

                Vector3 v = root.rb.velocity;
                float into = v[axis];
                if (into * side < 0f)
                {
                    float bounce = Bounciness(c.a, c.b);
                    float after = bounce > 0f && Math.Abs(into) > BounceThreshold ? -into * bounce : 0f;
                    v[axis] = after;
                    // Unlike Unity, where friction acts at every contact surface, only an upward
                    // push onto ground brakes sliding and spin in this stub.
                    if (axis == 1 && side > 0f)
                    {
                        float impulse = Math.Abs(after - into);
                        v.y = 0f;
                        float slide = v.magnitude;
                        if (slide > 0f) v *= Math.Max(0f, slide - Friction * impulse) / slide;
                        v.y = after;
                        root.rb.angularVelocity *= GroundSpinKeep;
                    }
                    root.rb.velocity = v;
                }
                if (d.body != d.root)
                {
                    Rigidbody limb = bodies[d.body].rb;
                    Vector3 lv = limb.velocity;
                    if (lv[axis] * side < 0f && !limb.isKinematic)
                    {
                        lv[axis] = v[axis];
                        limb.velocity = lv;
                    }
                }
            }

            // A pushed body touches where it now is: not with what its other parts swept through.
            touching.RemoveAll(c =>
            {
                if ((c.bodyA != null) == (c.bodyB != null)) return false;
                ref Shape d = ref shapes[c.bodyA != null ? c.shapeA : c.shapeB];
                ref Shape s = ref shapes[c.bodyA != null ? c.shapeB : c.shapeA];
                Vector3 push = bodies[d.root].push;
                if (push == Vector3.zero) return false;
                Vector3 min = d.min + push, max = d.max + push;
                if (Touch(min, max, s.min, s.max))
                {
                    c.point = (Vector3.Max(min, s.min) + Vector3.Min(max, s.max)) * 0.5f;
                    return false;
                }
                current.Remove(new Pair(c.a, c.b));
                return true;
            });
        }

        static void Deliver()
        {
            foreach (KeyValuePair<Pair, Contact> old in previous)
            {
                if (!current.ContainsKey(old.Key)) Send(old.Value, "OnCollisionExit");
            }
            foreach (Contact c in touching)
            {
                Send(c, c.stay ? "OnCollisionStay" : "OnCollisionEnter");
            }
            (previous, current) = (current, previous);
            current.Clear();
            touching.Clear();
        }

        static void Send(Contact c, string message)
        {
            SendTo(c.a, c.bodyA, message,
                new Collision(c.b, c.bodyB, c.velocityA - c.velocityB, new ContactPoint(c.point, c.normal)));
            SendTo(c.b, c.bodyB, message,
                new Collision(c.a, c.bodyA, c.velocityB - c.velocityA, new ContactPoint(c.point, -c.normal)));
        }

        static void SendTo(Collider receiver, Rigidbody body, string message, Collision collision)
        {
            if (receiver == null) return;
            GameObject go = receiver.gameObject;
            if (go.activeInHierarchy) go.SendMessage(message, collision);
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy) body.gameObject.SendMessage(message, collision);
        }

        static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float hit)
        {
            hit = 0f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(dir[k]) < 1e-9f)
                {
                    if (origin[k] < min[k] || origin[k] > max[k]) return false;
                    continue;
                }
                float t1 = (min[k] - origin[k]) / dir[k], t2 = (max[k] - origin[k]) / dir[k];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0f) return false;
            hit = near;
            return true;
        }
    }
}
