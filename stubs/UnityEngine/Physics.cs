// Stand-in for the Unity engine: plain physics. Rigidbodies move by their velocity (no gravity, no
// collision response); colliders are axis-aligned boxes whose touching pairs get OnTrigger* or
// OnCollision* messages; ray and sphere queries test those boxes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>Force acts over one physics step on a body of mass 1; VelocityChange at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }

        /// <summary>Pushes away from the explosion point, lowered by upwardsModifier, with a linear falloff to the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var direction = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            var distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            var falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction.normalized * explosionForce * falloff, mode);
        }

        /// <summary>
        /// The position is set at once; Unity's MovePosition moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The world box: BoxCollider's center and size, else a unit cube, scaled by the object's scale.</summary>
        internal virtual void Box(out Vector3 min, out Vector3 max) { Box(Vector3.zero, Vector3.one, out min, out max); }

        protected void Box(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            var scale = transform.lossyScale;
            // Rotation moves the center, but the box stays axis-aligned; Unity's box colliders
            // turn with the object.
            var c = transform.position + transform.rotation * Vector3.Scale(scale, center);
            var half = Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), size) / 2f;
            min = c - half;
            max = c + half;
        }

        internal bool Usable { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max) { Box(center, size, out min, out max); }
    }

    public struct ContactPoint
    {
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider?.transform; } }
    }

    public struct LayerMask
    {
        private static string[] _names;

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>Reads the layer names of the project's ProjectSettings/TagManager.asset.</summary>
        public static int NameToLayer(string layerName)
        {
            if (_names == null) _names = ReadLayerNames();
            return Array.IndexOf(_names, layerName);
        }

        private static string[] ReadLayerNames()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var file = Path.Combine(dir.FullName, "ProjectSettings", "TagManager.asset");
                    if (!File.Exists(file)) continue;
                    var lines = File.ReadAllLines(file);
                    var first = Array.FindIndex(lines, l => l.Trim() == "layers:") + 1;
                    return lines.Skip(first).TakeWhile(l => l.TrimStart().StartsWith("-")).Select(l => l.Trim().TrimStart('-').Trim()).ToArray();
                }
            }
            throw new FileNotFoundException("ProjectSettings/TagManager.asset not found");
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        private static readonly Dictionary<(Collider, Collider), bool> _touching = new Dictionary<(Collider, Collider), bool>();

        private static List<Collider> Colliders()
        {
            return Engine.SceneObjects.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Usable).ToList();
        }

        private static bool IsAncestor(Transform a, Transform b)
        {
            for (var t = b.parent; !(t is null); t = t.parent) if (t == a) return true;
            return false;
        }

        internal static void Reset() { _touching.Clear(); }

        /// <summary>Moves the non-kinematic bodies by their velocity, then reports the contacts that start, stay or end.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                if (!rb.isKinematic && rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;

            var colliders = Colliders();
            var now = new List<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                colliders[i].Box(out var minA, out var maxA);
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || IsAncestor(a.transform, b.transform) || IsAncestor(b.transform, a.transform)) continue;
                    b.Box(out var minB, out var maxB);
                    if (minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z)
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            foreach (var gone in _touching.Keys.Where(p => !p.Item1.Usable || !p.Item2.Usable).ToList()) _touching.Remove(gone);
            foreach (var pair in now)
                Report(pair, _touching.ContainsKey(pair) ? "Stay" : "Enter");
            foreach (var pair in _touching.Keys.Except(now).ToList())
            {
                _touching.Remove(pair);
                Report(pair, "Exit");
            }
            foreach (var pair in now) _touching[pair] = true;
        }

        private static void Report((Collider a, Collider b) pair, string phase)
        {
            // Messages go out without any Rigidbody on either object; Unity sends trigger and
            // collision messages only when at least one side has a Rigidbody.
            if (pair.a.isTrigger || pair.b.isTrigger)
            {
                // OnTriggerStay is never sent here, while Unity sends it on each physics step
                // while the trigger overlap lasts.
                if (phase == "Stay") return;
                Engine.Send(pair.a.gameObject, "OnTrigger" + phase, pair.b);
                Engine.Send(pair.b.gameObject, "OnTrigger" + phase, pair.a);
                return;
            }
            Engine.Send(pair.a.gameObject, "OnCollision" + phase, Contact(pair.b));
            Engine.Send(pair.b.gameObject, "OnCollision" + phase, Contact(pair.a));
        }

        private static Collision Contact(Collider other)
        {
            return new Collision { collider = other, contacts = new[] { new ContactPoint { otherCollider = other } } };
        }

        /// <summary>The nearest box along the ray within the distance whose layer is in the mask; a box holding the origin is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            hitInfo = default;
            var dir = direction.normalized;
            var best = float.PositiveInfinity;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                c.Box(out var min, out var max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                var hit = true;
                for (var axis = 0; axis < 3 && hit; axis++)
                {
                    var o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    var d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                    var lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    var hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-9f) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!hit || enter > exit || enter < 0f || enter > maxDistance || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Touches(c, position, radius)).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        private static bool Touches(Collider c, Vector3 p, float radius)
        {
            c.Box(out var min, out var max);
            var closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (closest - p).sqrMagnitude <= radius * radius;
        }
    }
}
