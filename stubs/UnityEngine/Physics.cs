// Stand-in for Unity's physics API (Physics, Rigidbody, colliders, Collision): simple integration and segment tests, no solver.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// <summary>One fixed step: integrates every non-kinematic Rigidbody on an active object (the engine calls it).</summary>
		public static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody))) rb.Step(dt);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }

		/// <summary>The closest enabled collider of the mask that the segment enters.</summary>
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = (end - start).normalized;
			float maxDistance = (end - start).magnitude;
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float dist;
				Vector3 normal;
				if (!c.Intersect(start, dir, out dist, out normal) || dist > maxDistance || (found && dist >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { point = start + dir * dist, normal = normal, distance = dist, collider = c };
				found = true;
			}
			return found;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public Vector3 centerOfMass;
		Vector3 force;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 f) { force += f; }

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }

		/// <summary>Gravity and the forces added since the last step change the velocity, drag slows it, then the transform moves and turns.</summary>
		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt;
				velocity *= Mathf.Clamp01(1f - drag * dt);
				transform.position += velocity * dt;
				if (!freezeRotation)
				{
					angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
					float w = angularVelocity.magnitude;
					if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
				}
			}
			force = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along the unit ray to where it enters this collider; a ray starting inside misses, as in the engine.</summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			dist = 0f; normal = Vector3.zero;
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Intersect(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			dist = 0f; normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, dir), k = Vector3.Dot(m, m) - r * r;
			if (k <= 0f || b > 0f || b * b - k < 0f) return false;
			dist = -b - (float)Math.Sqrt(b * b - k);
			normal = (origin + dir * dist - c).normalized;
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;

		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider;
		}
	}

	/// <summary>Built by the host and sent with SendMessage("OnCollisionEnter", collision).</summary>
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;

		public Collision(Collider collider, ContactPoint[] contacts, Vector3 relativeVelocity)
		{
			this.collider = collider; this.contacts = contacts; this.relativeVelocity = relativeVelocity;
		}

	}
}
