// Stand-in for the Unity engine: 2D box colliders, ray and box casts, and trigger messages. No gravity and no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;

		internal bool Overlaps(Collider2D o) =>
			Math.Abs(transform.position.x - o.transform.position.x) < (size.x + o.size.x) / 2
			&& Math.Abs(transform.position.y - o.transform.position.y) < (size.y + o.size.y) / 2;
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float gravityScale = 1;
		public Vector2 velocity;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;

		public Transform transform => collider?.transform;
	}

	public static class Physics2D
	{
		/// <summary>
		/// Every layer but 2, Ignore Raycast.
		/// </summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>
		/// A ray that starts inside a collider hits it at distance 0.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, Vector2.zero, direction, distance, layerMask);

		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
			Cast(origin, size, direction, distance, layerMask);

		/// <summary>
		/// Sweeps a box of the given size as a ray against each collider grown by half that size.
		/// </summary>
		static RaycastHit2D Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
		{
			var best = new RaycastHit2D { distance = float.PositiveInfinity };
			foreach (var c in Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				Vector2 half = (c.size + size) / 2, centre = c.transform.position;
				float near = 0, far = distance;
				foreach (var (o, d, p, h) in new[] { (origin.x, direction.x, centre.x, half.x), (origin.y, direction.y, centre.y, half.y) })
				{
					if (d == 0)
					{
						far = Math.Abs(o - p) <= h ? far : -1;
						continue;
					}
					float t1 = (p - h - o) / d, t2 = (p + h - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < best.distance)
				{
					best = new RaycastHit2D { collider = c, distance = near };
				}
			}
			return best;
		}

		/// <summary>
		/// Sends Enter, Stay and Exit to the scripts of both objects while two active colliders overlap and one is a trigger.
		/// </summary>
		internal static void Triggers()
		{
			var all = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].Overlaps(all[j]))
					{
						now.Add((all[i], all[j]));
					}
				}
			}
			var gone = touching.Where(p => !now.Contains(p)).ToList();
			var before = touching;
			touching = now;
			foreach (var p in now)
			{
				Send(p, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (var p in gone)
			{
				Send(p, "OnTriggerExit2D");
			}
		}

		static void Send((Collider2D a, Collider2D b) pair, string message)
		{
			Engine.Message(pair.a.gameObject, message, pair.b);
			Engine.Message(pair.b.gameObject, message, pair.a);
		}
	}
}
