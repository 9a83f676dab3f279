// Stand-in for UnityEngine physics: rigid boxes against axis-aligned box colliders, triggers, collision messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get => on; set => on = value; }
		public bool isTrigger;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal bool Live => on && !destroyed && go.activeInHierarchy;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// Axis-aligned box enclosing the (possibly rotated) box.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				Quaternion q = transform.rotation;
				Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
				var e = new Vector3(
					Math.Abs(ax.x) * s.x + Math.Abs(ay.x) * s.y + Math.Abs(az.x) * s.z,
					Math.Abs(ax.y) * s.x + Math.Abs(ay.y) * s.y + Math.Abs(az.y) * s.z,
					Math.Abs(ax.z) * s.x + Math.Abs(ay.z) * s.y + Math.Abs(az.z) * s.z);
				return new Bounds(transform.TransformPoint(center), e * 2f);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// Gives the cube around the sphere, and the collision and raycast code here work only on
		/// bounds, so a sphere collides and is hit as that cube, unlike Unity, which uses the true
		/// sphere.
		/// </summary>
		public override Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f); }
		}
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		bool kinematic;
		public bool isKinematic { get => kinematic; set { if (kinematic != value) { kinematic = value; WakeUp(); } } }
		public bool freezeRotation;
		public float maxAngularVelocity = 7f;
		public RigidbodyConstraints constraints;
		internal Vector3 v, w;
		public Vector3 velocity { get => v; set { v = value; if (value != Vector3.zero) WakeUp(); } }
		public Vector3 angularVelocity { get => w; set { w = value; if (value != Vector3.zero) WakeUp(); } }
		internal Vector3 pendingDv, pendingDw;
		internal bool sleeping;
		internal float slowTime;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion r) => transform.rotation = r;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { pendingDv += Change(force, mode, mass); WakeUp(); }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { pendingDw += Change(torque, mode, Inertia()); WakeUp(); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);
		/// <summary>
		/// Applies the full force as an impulse anywhere inside the radius, unlike Unity, where the
		/// force falls off with distance and the default mode is ForceMode.Force.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 at, float radius) { Vector3 d = position - at; if (d.magnitude <= radius) AddForce(d.normalized * force, ForceMode.Impulse); }

		// A force acts for one fixed step; an impulse at once.
		static Vector3 Change(Vector3 f, ForceMode mode, float m)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return f * (dt / m);
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}
		internal float Inertia()
		{
			Vector3 s = Physics.BodyCollider(this) is Collider c ? c.bounds.size : Vector3.one;
			return Math.Max(mass * (s.x * s.x + s.y * s.y + s.z * s.z) / 12f, 1e-4f);
		}

		public void Sleep() { sleeping = true; v = w = Vector3.zero; }
		public bool IsSleeping() => sleeping;
		public void WakeUp() { sleeping = false; slowTime = 0; }
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force, relativeForce, torque, relativeTorque;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		public static float bounceThreshold = 2f;
		// Host hooks: friction used when a collider has no PhysicMaterial, and how long a slow body takes to fall asleep.
		public static float DefaultFriction = 0.6f;
		public static float SleepDelay = 0.5f;
		const float Skin = 0.01f, RestSpeed = 0.08f;

		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(), triggers = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Collider, Collider), Vector3> impactVelocity = new Dictionary<(Collider, Collider), Vector3>();

		internal static void ResetAll() { contacts.Clear(); triggers.Clear(); impactVelocity.Clear(); }
		internal static void Forget(Component c)
		{
			if (!(c is Collider col)) return;
			contacts.RemoveWhere(p => p.Item1 == (object)col || p.Item2 == (object)col);
			triggers.RemoveWhere(p => p.Item1 == (object)col || p.Item2 == (object)col);
		}

		internal static Collider BodyCollider(Rigidbody rb)
		{
			foreach (Component c in rb.go.components) if (c is Collider col && col.Live && !col.isTrigger) return col;
			return null;
		}

		static float Friction(Collider a, Collider b) => ((a.material?.dynamicFriction ?? DefaultFriction) + (b.material?.dynamicFriction ?? DefaultFriction)) * 0.5f;
		/// <summary>
		/// Takes the larger bounciness, unlike Unity, whose default bounce combine averages the two
		/// materials.
		/// </summary>
		static float Bounce(Collider a, Collider b) => Math.Max(a.material?.bounciness ?? 0f, b.material?.bounciness ?? 0f);

		class Shape { public Collider c; public Rigidbody rb; public Bounds b; public Bounds Now => rb == null ? b : c.bounds; }

		internal static void Step(float dt)
		{
			var shapes = new List<Shape>();
			var bodies = new List<Rigidbody>();
			foreach (GameObject g in Engine.objects)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (c is Collider col && col.Live) shapes.Add(new Shape { c = col, rb = col.attachedRigidbody, b = col.bounds });
					else if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
				}
			}
			impactVelocity.Clear();

			foreach (Rigidbody rb in bodies)
			{
				if (rb.isKinematic) { rb.pendingDv = rb.pendingDw = Vector3.zero; continue; }
				if (rb.sleeping) continue;
				Vector3 dv = rb.pendingDv, dw = rb.pendingDw;
				rb.pendingDv = rb.pendingDw = Vector3.zero;
				ConstantForce cf = rb.go.GetComponent<ConstantForce>();
				if (cf != null && cf.enabled)
				{
					dv += (cf.force + rb.transform.rotation * cf.relativeForce) * (dt / rb.mass);
					dw += (cf.torque + rb.transform.rotation * cf.relativeTorque) * (dt / rb.Inertia());
				}
				if (rb.useGravity) dv += gravity * dt;
				rb.v = (rb.v + dv) * Mathf.Clamp01(1f - rb.drag * dt);
				if (rb.freezeRotation || rb.constraints == RigidbodyConstraints.FreezeRotation) rb.w = Vector3.zero;
				else rb.w = Vector3.ClampMagnitude((rb.w + dw) * Mathf.Clamp01(1f - rb.angularDrag * dt), rb.maxAngularVelocity);
				float w = rb.w.magnitude;
				if (w > 1e-6f) rb.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.w) * rb.transform.rotation;
				// Moves in sub-steps shorter than half the body's thinnest side, so it cannot pass through a thin box.
				Collider own = BodyCollider(rb);
				Vector3 e = own != null ? own.bounds.extents : Vector3.one;
				float thin = Math.Max(Math.Min(e.x, Math.Min(e.y, e.z)), 0.005f);
				int n = Math.Min(50, Math.Max(1, (int)Math.Ceiling(rb.v.magnitude * dt / thin)));
				for (int i = 0; i < n; i++)
				{
					rb.transform.position += rb.v * (dt / n);
					Collide(rb, own, shapes, i == n - 1);
				}
			}

			var nowContacts = new HashSet<(Collider, Collider)>();
			var nowTriggers = new HashSet<(Collider, Collider)>();
			foreach (Shape s in shapes) if (s.rb != null) s.b = s.c.bounds;
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				if (a.rb == null) continue;
				for (int j = 0; j < shapes.Count; j++)
				{
					Shape b = shapes[j];
					if (a.c.go == b.c.go || (b.rb != null && j < i)) continue;
					if (a.c.isTrigger || b.c.isTrigger)
					{
						if (a.b.Intersects(b.b)) nowTriggers.Add((a.c, b.c));
					}
					else if (!a.rb.isKinematic || (b.rb != null && !b.rb.isKinematic))
					{
						Bounds ba = a.b; ba.extents += Vector3.one * Skin;
						if (ba.Intersects(b.b)) nowContacts.Add((a.c, b.c));
					}
				}
			}

			var oldContacts = contacts; var oldTriggers = triggers;
			contacts = nowContacts; triggers = nowTriggers;
			// Only Enter and Exit messages are sent here; Unity also sends OnCollisionStay and
			// OnTriggerStay on every step while the overlap lasts.
			foreach (var p in nowContacts) if (!oldContacts.Contains(p) && !oldContacts.Contains((p.Item2, p.Item1))) SendCollision("OnCollisionEnter", p.Item1, p.Item2);
			foreach (var p in oldContacts) if (!nowContacts.Contains(p) && !nowContacts.Contains((p.Item2, p.Item1)) && Alive(p)) SendCollision("OnCollisionExit", p.Item1, p.Item2);
			foreach (var p in nowTriggers) if (!oldTriggers.Contains(p) && !oldTriggers.Contains((p.Item2, p.Item1))) SendTrigger("OnTriggerEnter", p.Item1, p.Item2);
			foreach (var p in oldTriggers) if (!nowTriggers.Contains(p) && !nowTriggers.Contains((p.Item2, p.Item1)) && Alive(p)) SendTrigger("OnTriggerExit", p.Item1, p.Item2);
		}

		static bool Alive((Collider a, Collider b) p) => p.a.Live && p.b.Live;

		// Pushes the body out of every solid box it overlaps, along the axis of least overlap.
		static void Collide(Rigidbody rb, Collider own, List<Shape> shapes, bool last)
		{
			if (own == null) return;
			bool touching = false;
			foreach (Shape s in shapes)
			{
				Collider other = s.c;
				if (other.isTrigger || other.go == rb.go || !own.Live || !other.Live) continue;
				// Both shapes are their world-aligned bounds, so a rotated box collides as the
				// larger box enclosing it, unlike Unity, which uses the rotated box itself.
				Bounds a = own.bounds, b = s.Now;
				if (!a.Intersects(b)) continue;
				Vector3 d = a.center - b.center, overlap = a.extents + b.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
				int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
				if (overlap[axis] <= 1e-4f) continue;
				var n = Vector3.zero;
				n[axis] = d[axis] >= 0 ? 1f : -1f;
				Rigidbody orb = s.rb;
				// A sleeping body holds like a static one unless hit hard enough to wake it.
				bool otherMoves = orb != null && !orb.isKinematic && (!orb.sleeping || Vector3.Dot(rb.v - orb.v, n) < -0.5f);
				Vector3 otherVel = otherMoves ? orb.v : Vector3.zero;
				float share = otherMoves ? orb.mass / (rb.mass + orb.mass) : 1f;
				rb.transform.position += n * overlap[axis];

				Vector3 rel = rb.v - otherVel;
				float vn = Vector3.Dot(rel, n);
				if (vn < 0)
				{
					impactVelocity[(own, other)] = rel;
					float e = -vn > bounceThreshold ? Bounce(own, other) : 0f;
					Vector3 dvn = -(1f + e) * vn * n;
					Vector3 vt = rel - n * vn;
					float vtm = vt.magnitude, fr = Friction(own, other) * dvn.magnitude;
					Vector3 dvt = vtm <= fr ? -vt : -vt / vtm * fr;
					Vector3 change = dvn + dvt;
					rb.v += change * share;
					if (otherMoves) { orb.v -= change * (1f - share); if (orb.sleeping) orb.WakeUp(); }
				}
				if (n.y > 0.5f) touching = true;
			}
			if (!last) return;
			if (touching)
			{
				rb.w *= 0.9f;
				if (rb.v.magnitude < RestSpeed && rb.w.magnitude < 0.5f)
				{
					rb.slowTime += Time.fixedDeltaTime;
					if (rb.slowTime >= SleepDelay) rb.Sleep();
				}
				else rb.slowTime = 0;
			}
			else rb.slowTime = 0;
		}

		static void SendCollision(string message, Collider a, Collider b)
		{
			Vector3 rel = impactVelocity.TryGetValue((a, b), out Vector3 v) ? v : impactVelocity.TryGetValue((b, a), out v) ? -v : Velocity(a) - Velocity(b);
			Vector3 point = Closest(a.bounds, b.bounds.center);
			Vector3 normal = (a.bounds.center - point).normalized;
			Engine.SendMessage(a.go, message, new Collision { collider = b, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = a, otherCollider = b } } });
			if (a.Live && b.Live)
				Engine.SendMessage(b.go, message, new Collision { collider = a, relativeVelocity = -rel, contacts = new[] { new ContactPoint { point = point, normal = -normal, thisCollider = b, otherCollider = a } } });
		}

		static Vector3 Velocity(Collider c) => c.attachedRigidbody?.velocity ?? Vector3.zero;
		static Vector3 Closest(Bounds b, Vector3 p) => Vector3.Min(Vector3.Max(p, b.min), b.max);

		static void SendTrigger(string message, Collider a, Collider b)
		{
			Engine.SendMessage(a.go, message, b);
			if (a.Live && b.Live) Engine.SendMessage(b.go, message, a);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(ray.origin, ray.direction, out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, out _, maxDistance, layerMask);

		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default;
			var ray = new Ray(origin, direction);
			float best = maxDistance;
			bool any = false;
			foreach (GameObject g in Engine.objects)
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.components)
				{
					if (!(c is Collider col) || !col.Live) continue;
					// The ray is tested against these axis-aligned bounds, so the hit point and
					// normal are those of the box, not of a rotated box or sphere as in Unity.
					Bounds b = col.bounds;
					if (!b.IntersectRay(ray, out float t) || t > best) continue;
					best = t; any = true;
					Vector3 p = ray.GetPoint(t), rel = p - b.center, n = Vector3.zero;
					Vector3 q = new Vector3(b.extents.x > 0 ? rel.x / b.extents.x : 0, b.extents.y > 0 ? rel.y / b.extents.y : 0, b.extents.z > 0 ? rel.z / b.extents.z : 0);
					int axis = Math.Abs(q.x) > Math.Abs(q.y) ? (Math.Abs(q.x) > Math.Abs(q.z) ? 0 : 2) : (Math.Abs(q.y) > Math.Abs(q.z) ? 1 : 2);
					n[axis] = Math.Sign(q[axis]);
					hit = new RaycastHit { point = p, normal = n, distance = t, collider = col };
				}
			}
			return any;
		}
	}
}
