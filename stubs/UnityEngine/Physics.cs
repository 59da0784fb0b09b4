// Stand-in for the engine's physics (UnityEngine): rigidbodies, colliders, joints, wheels, cloth and the Physics
// queries. Nothing is simulated: bodies keep the values set on them (a force changes only the velocity, once),
// queries answer from the shapes of the enabled colliders on active objects by plain geometry (a mesh or other collider
// counts as the box of its bounds; triggers are hit, as the engine's default setting has it; wheels are not), and collision
// and trigger messages come only from whoever sends them (the start or a test).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float maxAngularVelocity { get; set; } = 7f;
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public Vector3 centerOfMass { get; set; }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		public Vector3 inertiaTensor { get; set; } = Vector3.one;
		public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
		public void ResetInertiaTensor() { }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// The velocity change one step of the force would make.
		Vector3 Change(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return Vector3.zero;
			switch (mode)
			{
				case ForceMode.Force: return force * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / mass;
				default: return force;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 away = worldCenterOfMass - explosionPosition;
			float distance = away.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce((away.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * falloff, mode);
		}
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		PhysicMaterial shared;

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get { return shared; } set { shared = value; } }
		public PhysicMaterial material { get { return shared; } set { shared = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>World-space box around the collider (from its center and size and the transform).</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
		}

		// The box of a local box after the transform, axis aligned.
		internal Bounds WorldBounds(Vector3 localCenter, Vector3 localSize)
		{
			Vector3 c = transform.TransformPoint(localCenter);
			Vector3 h = localSize * 0.5f;
			Vector3 ax = transform.TransformVector(new Vector3(h.x, 0f, 0f)), ay = transform.TransformVector(new Vector3(0f, h.y, 0f)), az = transform.TransformVector(new Vector3(0f, 0f, h.z));
			var e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(c, e * 2f);
		}

		/// <summary>The shape the queries meet: the box of the bounds, unless the collider knows its shape better.</summary>
		internal virtual Shape shape { get { Bounds b = bounds; return new Shape(b.center, Quaternion.identity, b.extents, 0f); } }
		// A local core box (center, size) placed by the transform, grown by a radius in world units.
		internal Shape Place(Vector3 localCenter, Vector3 localSize, float radius)
		{
			Vector3 h = Vector3.Scale(localSize * 0.5f, transform.lossyScale);
			return new Shape(transform.TransformPoint(localCenter), transform.rotation, new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z)), radius);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBounds(center, size); } }
		internal override Shape shape { get { return Place(center, size, 0f); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { return WorldBounds(center, Vector3.one * (radius * 2f)); } }
		internal override Shape shape
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Place(center, Vector3.zero, radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>The axis of the capsule: 0 x, 1 y, 2 z.</summary>
		public int direction { get; set; } = 1;
		public override Bounds bounds
		{
			get
			{
				float d = radius * 2f, h = Mathf.Max(height, d);
				return WorldBounds(center, direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d));
			}
		}
		// The core is the segment between the centers of the ends; the radius scales with the larger of the other axes.
		internal override Shape shape
		{
			get
			{
				Vector3 s = transform.lossyScale;
				s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
				float r = radius * (direction == 0 ? Mathf.Max(s.y, s.z) : direction == 2 ? Mathf.Max(s.x, s.y) : Mathf.Max(s.x, s.z));
				float half = Mathf.Max(height * along * 0.5f - r, 0f);
				Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
				Shape core = Place(center, Vector3.zero, r);
				core.half = axis * half;
				return core;
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		public override Bounds bounds { get { return sharedMesh == null ? base.bounds : WorldBounds(sharedMesh.bounds.center, sharedMesh.bounds.size); } }
	}

	public struct WheelFrictionCurve
	{
		public float stiffness { get; set; }
	}

	public struct WheelHit
	{
		public Collider collider { get; set; }
		public Vector3 normal { get; set; }
		public float forwardSlip { get; set; }
		public float sidewaysSlip { get; set; }
	}

	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { stiffness = 1f };
		public float suspensionDistance { get; set; } = 0.3f;
		public bool isGrounded { get { WheelHit hit; return GetGroundHit(out hit); } }
		public float rpm { get { return 0f; } }
		/// <summary>The ground under the wheel: what a ray down from its center, as long as its suspension and radius, meets
		/// first, but triggers and the colliders of the wheel's own body.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			RaycastHit ground;
			if (!enabled || !gameObject.activeInHierarchy || !Physics.Raycast(transform.position, -transform.up, out ground, suspensionDistance + radius, ~0,
				c => c.isTrigger || (attachedRigidbody != null && c.attachedRigidbody == attachedRigidbody))) return false;
			hit = new WheelHit { collider = ground.collider, normal = ground.normal };
			return true;
		}
		public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
		public override Bounds bounds { get { return WorldBounds(Vector3.zero, Vector3.one * (radius * 2f)); } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	/// <summary>A collider's shape in world space for the queries: a core box (center, rotation, half size) grown by a
	/// radius. A box has radius 0; a capsule's core is the segment between the centers of its ends, a sphere's its center.</summary>
	internal struct Shape
	{
		internal Vector3 center;
		internal Quaternion rotation;
		internal Vector3 half;
		internal float radius;

		internal Shape(Vector3 center, Quaternion rotation, Vector3 half, float radius)
		{
			this.center = center;
			this.rotation = rotation;
			this.half = half;
			this.radius = radius;
		}

		// From the core to p, in the core's own axes.
		Vector3 Outside(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - center);
			return l - new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
		}
		/// <summary>How far p is from the shape's surface (0 or less inside it).</summary>
		internal float Distance(Vector3 p) { return Outside(p).magnitude - radius; }
		/// <summary>How far the segment a-b is from the shape, and its point nearest to it.</summary>
		internal float Distance(Vector3 a, Vector3 b, out Vector3 nearest)
		{
			Shape shape = this;
			nearest = a == b ? a : a + (b - a) * Lowest(0f, 1f, s => shape.Distance(a + (b - a) * s));
			return Distance(nearest);
		}
		/// <summary>Half the width of the core along an axis.</summary>
		internal float Reach(Vector3 axis)
		{
			Vector3 l = Quaternion.Inverse(rotation) * axis;
			return Mathf.Abs(l.x) * half.x + Mathf.Abs(l.y) * half.y + Mathf.Abs(l.z) * half.z;
		}
		/// <summary>The ends of the core's longest axis (a capsule's segment; the center twice for a sphere).</summary>
		internal Vector3 End(float side) { return center + rotation * half * side; }

		/// <summary>Where the segment a-b grown by grow, moving along the unit direction, first meets the shape within
		/// maxDistance. A segment that meets the shape where it starts (a ray from inside) doesn't hit it, as in the engine.</summary>
		internal bool Sweep(Vector3 a, Vector3 b, float grow, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			float reach = half.magnitude + radius + grow + (b - a).magnitude;
			float limit = Mathf.Max(Mathf.Min(maxDistance, (a - center).magnitude + reach), 0f);
			Vector3 passing = a + direction * Mathf.Clamp(Vector3.Dot(center - a, direction), 0f, limit);
			if ((center - passing).magnitude > reach) return false;
			Shape shape = this;
			Vector3 nearest;
			Func<float, float> gap = t => shape.Distance(a + direction * t, b + direction * t, out nearest) - grow;
			if (gap(0f) <= 0f) return false;
			float lowest = Lowest(0f, limit, gap);
			if (gap(lowest) > 0f) return false;
			float lo = 0f, hi = lowest;
			for (int i = 0; i < Steps; i++)
			{
				float m = (lo + hi) * 0.5f;
				if (gap(m) > 0f) lo = m; else hi = m;
			}
			float away = Distance(a + direction * lo, b + direction * lo, out nearest);
			Vector3 o = Outside(nearest);
			float most = Mathf.Max(Mathf.Abs(o.x), Mathf.Max(Mathf.Abs(o.y), Mathf.Abs(o.z)));
			Vector3 normal = most > 0f ? rotation * (o / most).normalized : -direction;
			hit.distance = lo;
			hit.normal = normal;
			hit.point = nearest - normal * away;
			return true;
		}

		const int Steps = 32;
		// Where in [lo, hi] the convex f is lowest (a golden-section search).
		static float Lowest(float lo, float hi, Func<float, float> f)
		{
			const float g = 0.618034f;
			float a = hi - (hi - lo) * g, b = lo + (hi - lo) * g, fa = f(a), fb = f(b);
			for (int i = 0; i < Steps; i++)
			{
				if (fa < fb)
				{
					hi = b; b = a; fb = fa;
					a = hi - (hi - lo) * g; fa = f(a);
				}
				else
				{
					lo = a; a = b; fa = fb;
					b = lo + (hi - lo) * g; fb = f(b);
				}
			}
			return fa < fb ? a : b;
		}
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point;
			this.normal = normal;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
		}
		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
		public Collider thisCollider { get; private set; }
		public Collider otherCollider { get; private set; }
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receive: the other collider, its body and the contacts.</summary>
	public class Collision
	{
		internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
		{
			collider = other;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts ?? new ContactPoint[0];
		}
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { Transform t = transform; return t == null ? null : t.gameObject; } }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// The colliders the queries see: enabled, on an active object, on a layer of the mask; as in the engine, not wheels.
		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject go in GameObject.all)
				if (go && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is Collider && !(c is WheelCollider) && c && ((Collider)c).enabled) yield return (Collider)c;
		}
		// The hits of the segment a-b grown by the radius, moving along the direction, in the order the colliders are found.
		static IEnumerable<RaycastHit> Sweep(Vector3 a, Vector3 b, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			direction = direction.normalized;
			if (direction == Vector3.zero) yield break;
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (!c.shape.Sweep(a, b, radius, direction, maxDistance, out hit)) continue;
				hit.collider = c;
				yield return hit;
			}
		}
		static bool Closest(IEnumerable<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit hit in hits)
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Closest(Sweep(origin, origin, 0f, direction, maxDistance, layerMask), out hitInfo);
		}
		// The same, passing over the colliders the engine leaves out of the query.
		internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, Func<Collider, bool> ignored)
		{
			return Closest(Sweep(origin, origin, 0f, direction, maxDistance, layerMask).Where(h => !ignored(h.collider)), out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		/// <summary>The hits in the order the colliders are found, as many as the array holds.</summary>
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			int count = 0;
			foreach (RaycastHit hit in Sweep(ray.origin, ray.origin, 0f, ray.direction, maxDistance, layerMask))
			{
				if (count == results.Length) break;
				results[count++] = hit;
			}
			return count;
		}
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Closest(Sweep(point1, point2, radius, direction, maxDistance, layerMask), out hitInfo);
		}
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask = DefaultRaycastLayers)
		{
			var box = new Shape(center, orientation, halfExtents, 0f);
			foreach (Collider c in Colliders(layermask))
			{
				Shape s = c.shape;
				Vector3 nearest;
				if (s.radius > 0f ? box.Distance(s.End(1f), s.End(-1f), out nearest) <= s.radius : Meet(box, s)) return true;
			}
			return false;
		}
		// Whether two boxes meet: no axis of either, nor a cross of one of each, sets them apart.
		static bool Meet(Shape p, Shape q)
		{
			var axes = new List<Vector3>();
			foreach (Vector3 a in new[] { Vector3.right, Vector3.up, Vector3.forward })
			{
				axes.Add(p.rotation * a);
				axes.Add(q.rotation * a);
				foreach (Vector3 b in new[] { Vector3.right, Vector3.up, Vector3.forward }) axes.Add(Vector3.Cross(p.rotation * a, q.rotation * b));
			}
			foreach (Vector3 axis in axes)
				if (axis.sqrMagnitude > 1e-10f && Mathf.Abs(Vector3.Dot(q.center - p.center, axis)) > p.Reach(axis) + q.Reach(axis)) return false;
			return true;
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			var found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if (c.shape.Distance(position) <= radius) found.Add(c);
			return found.ToArray();
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 connectedAnchor { get; set; }
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public float breakForce { get; set; } = float.PositiveInfinity;
		public float breakTorque { get; set; } = float.PositiveInfinity;
		public bool enableCollision { get; set; }
		public bool enablePreprocessing { get; set; } = true;
	}

	public class FixedJoint : Joint { }

	public struct SoftJointLimit
	{
		public float limit { get; set; }
		public float bounciness { get; set; }
		public float contactDistance { get; set; }
	}

	public struct SoftJointLimitSpring
	{
		public float spring { get; set; }
		public float damper { get; set; }
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis { get; set; } = Vector3.up;
		public SoftJointLimit lowTwistLimit { get; set; }
		public SoftJointLimit highTwistLimit { get; set; }
		public SoftJointLimit swing1Limit { get; set; }
		public SoftJointLimit swing2Limit { get; set; }
		public SoftJointLimitSpring twistLimitSpring { get; set; }
		public SoftJointLimitSpring swingLimitSpring { get; set; }
		public bool enableProjection { get; set; }
		public float projectionDistance { get; set; } = 0.1f;
		public float projectionAngle { get; set; } = 180f;
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force { get; set; }
	}

	public class Cloth : Component
	{
		public float worldVelocityScale { get; set; } = 0.5f;
		public float worldAccelerationScale { get; set; } = 1f;
		public void ClearTransformMotion() { }
	}
}
