// Stand-in for the Unity engine's physics (Unity engine, not rebuilt): rigidbodies with gravity, axis-aligned box colliders, landing, triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly bool[,] ignored = new bool[32, 32];
		const float Skin = 0.05f;

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

		static readonly List<Collider> live = new List<Collider>();
		static readonly List<Rigidbody> owner = new List<Rigidbody>();
		static Vector3[] min = new Vector3[64], max = new Vector3[64];
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(), triggers = new HashSet<(Collider, Collider)>();

		static bool Ignored(Collider a, Collider b) { return ignored[a.go.layer & 31, b.go.layer & 31]; }
		static bool Overlap(int i, int j)
		{
			return min[i].x < max[j].x && max[i].x > min[j].x && min[i].y < max[j].y && max[i].y > min[j].y && min[i].z < max[j].z && max[i].z > min[j].z;
		}

		// One fixed step: integrate bodies, land falling bodies on solid colliders below, then trigger enter/exit by overlap.
		internal static void Simulate(float dt)
		{
			live.Clear(); owner.Clear();
			foreach (var c in Engine.colliders)
				if (!c.destroyed && c.enabled && !c.go.isPrefab && c.go.activeInHierarchy) { live.Add(c); owner.Add(c.Body); }
			int n = live.Count;
			if (min.Length < n) { min = new Vector3[n * 2]; max = new Vector3[n * 2]; }
			for (int i = 0; i < n; i++) live[i].Bounds(out min[i], out max[i]);

			var newContacts = new HashSet<(Collider, Collider)>();
			var landed = new List<(Collider, Collider, Rigidbody)>();
			foreach (var rb in Engine.bodies.ToArray())
			{
				if (rb.destroyed || rb.go.isPrefab || !rb.go.activeInHierarchy) continue;
				Vector3 v = rb.velocity + rb.accel * dt;
				rb.accel = new Vector3(0, 0, 0);
				if (rb.isKinematic) continue;
				if (rb.useGravity) v = v + gravity * dt;
				Vector3 move = v * dt;
				// Collisions are resolved only for a body moving down or standing still, and only
				// by stopping it on top of a solid collider, so sideways or upward motion passes
				// through colliders, unlike Unity's solver, which pushes bodies apart in every
				// direction.
				if (v.y <= 0)
				{
					float lift = float.NegativeInfinity;
					landed.Clear();
					for (int i = 0; i < n; i++)
					{
						if (owner[i] != rb || live[i].isTrigger) continue;
						for (int j = 0; j < n; j++)
						{
							if (owner[j] == rb || live[j].isTrigger || Ignored(live[i], live[j])) continue;
							if (min[i].x + move.x >= max[j].x || max[i].x + move.x <= min[j].x || min[i].z + move.z >= max[j].z || max[i].z + move.z <= min[j].z) continue;
							float top = max[j].y;
							if (min[i].y + move.y > top + Skin || min[i].y < top - Skin) continue;
							if (top - min[i].y > lift + 1e-4f) landed.Clear();
							if (top - min[i].y >= lift - 1e-4f) { lift = Math.Max(lift, top - min[i].y); landed.Add((live[i], live[j], owner[j])); }
						}
					}
					if (landed.Count > 0)
					{
						move.y = lift;
						v.y = 0;
						foreach (var p in landed)
						{
							newContacts.Add((p.Item1, p.Item2));
							// Only OnCollisionEnter is sent in this stub; Unity also sends
							// OnCollisionStay while the contact lasts and OnCollisionExit when it
							// ends.
							if (contacts.Contains((p.Item1, p.Item2))) continue;
							var hit = new Collision();
							hit.gameObject = p.Item2.go;
							Engine.Send(p.Item1, rb, cb => cb.OnCollisionEnter, hit);
							hit = new Collision();
							hit.gameObject = rb.go;
							Engine.Send(p.Item2, p.Item3, cb => cb.OnCollisionEnter, hit);
						}
					}
				}
				rb.velocity = v;
				rb.transform.position = rb.transform.position + move;
			}
			contacts = newContacts;

			// Trigger messages need a trigger among the two and a rigidbody on at least one side.
			for (int i = 0; i < n; i++) if (owner[i] != null) live[i].Bounds(out min[i], out max[i]);
			var newTriggers = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
			{
				if (owner[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (owner[j] != null && j < i) || owner[j] == owner[i]) continue;
					if ((!live[i].isTrigger && !live[j].isTrigger) || Ignored(live[i], live[j]) || !Overlap(i, j)) continue;
					var key = i < j ? (live[i], live[j]) : (live[j], live[i]);
					newTriggers.Add(key);
					if (!triggers.Contains(key)) Pair(key, cb => cb.OnTriggerEnter);
				}
			}
			// OnTriggerStay is never sent here, unlike Unity, which sends it every physics step
			// while a trigger pair keeps overlapping.
			foreach (var key in triggers)
				if (!newTriggers.Contains(key) && key.Item1.IsLive && key.Item2.IsLive) Pair(key, cb => cb.OnTriggerExit);
			triggers = newTriggers;
		}

		static void Pair((Collider, Collider) key, Func<Callbacks, Action<object, object>> sel)
		{
			if (!key.Item1.IsLive || !key.Item2.IsLive) return;
			Engine.Send(key.Item1, key.Item1.Body, sel, key.Item2);
			if (key.Item2.IsLive && key.Item1.IsLive) Engine.Send(key.Item2, key.Item2.Body, sel, key.Item1);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		[NonSerialized] internal Vector3 accel;

		// A force counts at the next physics step, over that step, like the engine's default force mode.
		public void AddForce(Vector3 force) { accel = accel + force * (1f / (mass > 0 ? mass : 1f)); }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		internal bool IsLive { get { return !destroyed && enabled && !go.destroyed && go.activeInHierarchy; } }
		// The rigidbody on this object or the nearest parent, as in the engine.
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentTr)
				{
					var rb = t.go.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal virtual void Bounds(out Vector3 min, out Vector3 max) { Box(new Vector3(0, 0, 0), new Vector3(1, 1, 1), out min, out max); }
		// World box from local center and size, scaled by the scale of the parent chain; rotation is ignored.
		protected void Box(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale, p = transform.position;
			var c = new Vector3(p.x + center.x * s.x, p.y + center.y * s.y, p.z + center.z * s.z);
			var h = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, Math.Abs(size.z * s.z) / 2);
			min = c - h;
			max = c + h;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		internal override void Bounds(out Vector3 min, out Vector3 max) { Box(center, size, out min, out max); }
	}

	public class Collision
	{
		/// <summary>
		/// This Collision carries only the other object, whereas Unity's also gives contact points,
		/// relative velocity, the collider and the rigidbody.
		/// </summary>
		public GameObject gameObject;
	}
}
