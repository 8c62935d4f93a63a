// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies and plain physics (ray/sphere casts against boxes and spheres, overlap events but for layers set to ignore each other, no collision response).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags] public enum RigidbodyConstraints {
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	public struct Ray {
		Vector3 m_Origin, m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public struct RaycastHit {
		internal Vector3 m_Point, m_Normal; internal float m_Distance; internal Collider m_Collider;
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
	}

	public struct ContactPoint {
		internal Vector3 m_Point, m_Normal; internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision {
		internal ContactPoint[] m_Contacts; internal Vector3 m_RelativeVelocity; internal Collider m_Collider;
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}

	public struct LayerMask {
		/// <summary>
		/// Only these built-in names are known here, so any layer defined in the project gives -1
		/// and adds nothing to a mask, while Unity resolves the project's own layer names.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	public class Collider : Component {
		bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		// the rigidbody of this object or of the nearest parent that has one
		public Rigidbody attachedRigidbody {
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal virtual Shape GetShape() { return Shape.Box(transform, Vector3.zero, Vector3.zero); }
		internal bool Live { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override Shape GetShape() { return Shape.Box(transform, center, size); }
	}

	public class SphereCollider : Collider {
		public Vector3 center; public float radius = 0.5f;
		internal override Shape GetShape() { return Shape.Sphere(transform, center, radius); }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public float drag, angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		internal Vector3 m_Force, m_Torque;
		internal bool Live { get { return this != null && gameObject.activeInHierarchy; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, 0, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, 0, out hitInfo, maxDistance, layerMask); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, radius, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask); }

		static List<Collider> Colliders() {
			List<Collider> l = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) { Collider c = o as Collider; if (c != null && c.Live) l.Add(c); }
			return l;
		}
		static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask) {
			List<RaycastHit> l = new List<RaycastHit>(); Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0) return l;
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d; Vector3 n;
				if (!c.GetShape().Cast(origin, dir, radius, out d, out n) || d > maxDistance) continue;
				RaycastHit h = new RaycastHit(); h.m_Distance = d; h.m_Normal = n; h.m_Point = origin + dir * d - n * radius; h.m_Collider = c;
				l.Add(h);
			}
			return l;
		}
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit(); bool any = false;
			foreach (RaycastHit h in Hits(origin, direction, radius, maxDistance, layerMask)) if (!any || h.m_Distance < hit.m_Distance) { hit = h; any = true; }
			return any;
		}

		struct PairKey : IEquatable<PairKey> {
			public Collider a, b;
			public PairKey(Collider x, Collider y) { bool s = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(x) <= System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(y); a = s ? x : y; b = s ? y : x; }
			public bool Equals(PairKey o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is PairKey k && Equals(k); }
			public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b); }
		}
		static HashSet<PairKey> touching = new HashSet<PairKey>();
		static readonly int[] ignoredLayers = new int[32];   // per layer, the mask of the layers it does not collide with

		public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }

		// one physics step: moves the non-kinematic rigidbodies, then sends OnTriggerEnter / OnCollisionEnter for pairs that begin to overlap
		public static void StepFrame(float dt) {
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) {
				Rigidbody r = o as Rigidbody;
				if (r == null || !r.Live || r.isKinematic) { if (r != null) { r.m_Force = r.m_Torque = Vector3.zero; } continue; }
				Vector3 v = r.velocity + r.m_Force * dt; if (r.useGravity) v += gravity * dt;
				v *= Math.Max(0, 1 - r.drag * dt);
				RigidbodyConstraints k = r.constraints;
				if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
				if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
				if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
				r.velocity = v;
				Vector3 w = (r.angularVelocity + r.m_Torque * dt) * Math.Max(0, 1 - r.angularDrag * dt);
				if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
				if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
				if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
				r.angularVelocity = w; r.m_Force = r.m_Torque = Vector3.zero;
				// The body moves by its velocity with no collision response, so it passes through
				// other colliders, whereas Unity pushes colliding bodies apart.
				if (v != Vector3.zero) r.transform.position += v * dt;
				if (w.sqrMagnitude > 1e-12f) r.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * r.transform.rotation;
			}
			List<Collider> cs = Colliders(); int n = cs.Count;
			Shape[] shapes = new Shape[n]; Bounds[] boxes = new Bounds[n]; Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++) { shapes[i] = cs[i].GetShape(); boxes[i] = shapes[i].Aabb(); bodies[i] = cs[i].attachedRigidbody; }
			HashSet<PairKey> now = new HashSet<PairKey>(); List<Action> events = new List<Action>();
			for (int i = 0; i < n; i++) for (int j = i + 1; j < n; j++) {
				Collider a = cs[i], b = cs[j]; Rigidbody ra = bodies[i], rb = bodies[j];
				if (ra == null && rb == null || ReferenceEquals(ra, rb) || (ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0) continue;
				bool trigger = a.isTrigger || b.isTrigger;
				// A rigidbody with detectCollisions off still gets trigger messages here, and
				// collision messages when the other body is dynamic; in Unity such a body takes
				// part in neither.
				if (!trigger && (ra == null || ra.isKinematic || !ra.detectCollisions) && (rb == null || rb.isKinematic || !rb.detectCollisions)) continue;
				PairKey key = new PairKey(a, b);
				if (!boxes[i].Intersects(boxes[j]) || !Shape.Overlap(shapes[i], shapes[j])) continue;
				now.Add(key);
				if (touching.Contains(key)) continue;
				if (trigger) { events.Add(() => { Send(a, ra, "OnTriggerEnter", b); Send(b, rb, "OnTriggerEnter", a); }); continue; }
				Vector3 pa = shapes[i].Closest(shapes[j].center), pb = shapes[j].Closest(shapes[i].center), p = (pa + pb) * 0.5f;
				Vector3 nrm = (shapes[i].center - shapes[j].center).normalized;
				Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
				// Each collision carries a single contact point midway between the two closest
				// points, where Unity can report several contacts.
				Collision ca = MakeCollision(a, b, p, nrm, va - vb), cb = MakeCollision(b, a, p, -nrm, vb - va);
				events.Add(() => { Send(a, ra, "OnCollisionEnter", ca); Send(b, rb, "OnCollisionEnter", cb); });
			}
			// Only pairs that begin to overlap send messages; OnTriggerStay, OnTriggerExit,
			// OnCollisionStay and OnCollisionExit, which Unity sends, never occur in this stub.
			touching = now;
			foreach (Action e in events) e();
		}
		static Collision MakeCollision(Collider self, Collider other, Vector3 p, Vector3 n, Vector3 rel) {
			ContactPoint c = new ContactPoint(); c.m_Point = p; c.m_Normal = n; c.m_This = self; c.m_Other = other;
			Collision col = new Collision(); col.m_Contacts = new ContactPoint[] { c }; col.m_RelativeVelocity = rel; col.m_Collider = other; return col;
		}
		// to the collider's object and to its rigidbody's object
		static void Send(Collider c, Rigidbody r, string msg, object arg) {
			if (c == null) return;
			GameObject g = c.gameObject; g.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			if (r != null && r.gameObject != null && !ReferenceEquals(r.gameObject, g)) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	// a world-space oriented box (or a sphere when isSphere) used by the queries
	internal struct Shape {
		public Vector3 center, half; public Quaternion rot; public bool isSphere, empty; public float radius;   // empty: a mesh collider without a mesh touches nothing
		static Vector3 LossyScale(Transform t) { Vector3 s = Vector3.one; for (; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale); return s; }
		public static Shape Box(Transform t, Vector3 c, Vector3 size) {
			Vector3 s = LossyScale(t); Shape r = new Shape(); r.rot = t.rotation;
			r.center = t.position + r.rot * Vector3.Scale(c, s);
			r.half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f; return r;
		}
		public static Shape Sphere(Transform t, Vector3 c, float radius) {
			Vector3 s = LossyScale(t); Shape r = new Shape(); r.rot = Quaternion.identity; r.isSphere = true;
			r.center = t.position + t.rotation * Vector3.Scale(c, s);
			r.radius = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); r.half = Vector3.one * r.radius; return r;
		}
		public Vector3 Axis(int i) { return rot * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward); }
		public Bounds Aabb() {
			if (isSphere) return new Bounds(center, Vector3.one * radius * 2);
			Vector3 e = Vector3.zero;
			for (int i = 0; i < 3; i++) { Vector3 a = Axis(i) * half[i]; e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)); }
			return new Bounds(center, e * 2);
		}
		public Vector3 Closest(Vector3 p) {
			if (isSphere) { Vector3 d = p - center; return d.sqrMagnitude <= radius * radius ? p : center + d.normalized * radius; }
			Vector3 l = Quaternion.Inverse(rot) * (p - center);
			l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
			return center + rot * l;
		}
		// ray (or a sphere of radius r moving along it) against this shape; no hit when it starts inside
		public bool Cast(Vector3 o, Vector3 dir, float r, out float dist, out Vector3 normal) {
			if (empty) { dist = 0; normal = Vector3.zero; return false; }
			if (isSphere) return PhysicsMath.RaySphere(o, dir, center, radius + r, out dist, out normal);
			// A sphere cast is tested against the box grown by r on every side, so near edges and
			// corners it hits sooner than in Unity, which rounds those off.
			Quaternion inv = Quaternion.Inverse(rot); Vector3 e = half + Vector3.one * r;
			bool hit = PhysicsMath.RayBox(inv * (o - center), inv * dir, -e, e, out dist, out normal);
			normal = rot * normal; return hit;
		}
		public static bool Overlap(Shape a, Shape b) {
			if (a.empty || b.empty) return false;
			if (a.isSphere && b.isSphere) return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
			if (a.isSphere || b.isSphere) { Shape s = a.isSphere ? a : b, x = a.isSphere ? b : a; return (x.Closest(s.center) - s.center).sqrMagnitude <= s.radius * s.radius; }
			Vector3 t = b.center - a.center;
			for (int i = 0; i < 15; i++) {
				Vector3 ax = i < 3 ? a.Axis(i) : i < 6 ? b.Axis(i - 3) : Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
				if (ax.sqrMagnitude < 1e-8f) continue;
				float ra = 0, rb = 0;
				for (int k = 0; k < 3; k++) { ra += Math.Abs(Vector3.Dot(a.Axis(k), ax)) * a.half[k]; rb += Math.Abs(Vector3.Dot(b.Axis(k), ax)) * b.half[k]; }
				if (Math.Abs(Vector3.Dot(t, ax)) > ra + rb) return false;
			}
			return true;
		}
	}

	internal static class PhysicsMath {
		public static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist, out Vector3 normal) {
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0; dist = 0; normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i]; float s = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0) return false;
			dist = tmin; normal[axis] = sign; return true;
		}
		public static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float dist, out Vector3 normal) {
			dist = 0; normal = Vector3.zero; Vector3 m = o - c; float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
			if (cc < 0) return false;
			float disc = b * b - cc; if (b > 0 || disc < 0) return false;
			dist = -b - (float)Math.Sqrt(disc); normal = (o + d * dist - c).normalized; return true;
		}
	}
}
