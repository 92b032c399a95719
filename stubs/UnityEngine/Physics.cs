// Stand-in for the Unity engine (UnityEngine): the camera, box colliders, ray casts and rigid bodies (no collisions).
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	// An orthographic camera looking straight down world -Y; world +z is up on the screen.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public float aspect => (float)Screen.width / Screen.height;

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			float half = Screen.height / 2f;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) / half * orthographicSize, c.y, c.z + (p.y - half) / half * orthographicSize), -Vector3.up);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float half = Screen.height / 2f;
			return new Vector3(Screen.width / 2f + (w.x - c.x) / orthographicSize * half, half + (w.z - c.z) / orthographicSize * half, c.y - w.y);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// World box from the 8 transformed corners.
		public override bool Bounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 w = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
			return true;
		}
	}

	public class Collision
	{
		public Transform transform;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

		// The nearest collider box on the mask's layers; a tie (tops within Tie of each other, as the boxes of a
		// leaning stack of checkers are) goes to the box whose centre is nearest the ray.
		const float Tie = 0.1f;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			var hits = new System.Collections.Generic.List<(Collider c, float t, float off)>();
			foreach (GameObject go in Engine.objects.ToList())
			{
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
				foreach (Collider c in go.components.OfType<Collider>())
				{
					// A ray whose origin lies inside a box hits it at distance 0, because Slab
					// starts near at 0. Unity does not detect colliders that contain the ray's
					// origin.
					if (!c.enabled || !c.Bounds(out Vector3 min, out Vector3 max) || !Slab(ray, min, max, out float t) || t > maxDistance) continue;
					Vector3 centre = (min + max) / 2, toCentre = centre - ray.origin;
					hits.Add((c, t, (toCentre - ray.direction * Vector3.Dot(toCentre, ray.direction)).magnitude));
				}
			}
			if (hits.Count == 0) return false;
			float nearest = hits.Min(h => h.t);
			var best = hits.Where(h => h.t <= nearest + Tie).OrderBy(h => h.off).First();
			hitInfo = new RaycastHit { collider = best.c, distance = best.t, point = ray.origin + ray.direction * best.t };
			return true;
		}

		static bool Slab(Ray ray, Vector3 min, Vector3 max, out float t)
		{
			float near = 0, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; }
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			t = near;
			return near <= far;
		}
	}

	// Moves and turns by its velocities with damping; once slow it comes to rest with its rotation
	// snapped to the nearest multiple of 90 degrees on each axis, and sleeps.
	public class Rigidbody : Component
	{
		public bool useGravity = true, isKinematic;
		public float mass = 1;
		Vector3 linear, angular;
		bool sleeping;

		public Vector3 velocity { get => linear; set { linear = value; sleeping = false; } }
		public Vector3 angularVelocity { get => angular; set { angular = value; sleeping = false; } }
		public bool IsSleeping() => sleeping;
		public void WakeUp() { sleeping = false; }

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

		/// <summary>
		/// Force and Acceleration scale by Time.deltaTime and change the velocity at once. Unity
		/// scales them by the fixed time step and applies them during the next physics step.
		/// </summary>
		Vector3 Change(Vector3 v, ForceMode mode) => mode switch
		{
			ForceMode.Impulse => v / mass,
			ForceMode.VelocityChange => v,
			ForceMode.Acceleration => v * Time.deltaTime,
			_ => v / mass * Time.deltaTime,
		};

		internal void Step(float dt)
		{
			// No gravity is applied here whatever useGravity says, so bodies never fall, unlike in
			// Unity.
			if (sleeping || isKinematic) return;
			transform.position += linear * dt;
			float turn = angular.magnitude * dt * 180 / Mathf.PI;
			if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angular) * transform.rotation;
			linear *= Math.Max(0, 1 - 3 * dt);
			angular *= Math.Max(0, 1 - 3 * dt);
			if (linear.magnitude < 0.2f && angular.magnitude < 0.2f)
			{
				Vector3 e = transform.eulerAngles;
				transform.eulerAngles = new Vector3(Snap(e.x), Snap(e.y), Snap(e.z));
				linear = angular = Vector3.zero;
				sleeping = true;
			}
		}

		static float Snap(float a) => (float)Math.Round(a / 90) * 90 % 360;
	}
}
