// Stand-in for the Unity engine: box colliders and the ray, sphere and trigger queries on them.
// There is no physics simulation.
using System;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool isTrigger;

		public abstract Bounds bounds { get; }
	}

	// The box around transform.position + center, with no rotation or scale.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds => new Bounds(transform.position + center, size);
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		// The nearest box of an active object on a layer in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (Collider collider in Engine.Colliders(layerMask))
			{
				float near = 0, far = float.MaxValue;
				Vector3 min = collider.bounds.min, max = collider.bounds.max;
				if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
					&& Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
					&& Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)
					&& near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
				{
					hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * near, distance = near };
				}
			}
			return hitInfo.collider != null;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(direction) < 1e-8f)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Engine.Colliders(layerMask).Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
		}
	}

	public struct LayerMask
	{
		private static readonly System.Collections.Generic.Dictionary<string, int> layers = new System.Collections.Generic.Dictionary<string, int> { { "Default", 0 } };

		// Each new name takes the next free layer from 8 on, the same number every time.
		public static int NameToLayer(string layerName)
		{
			if (!layers.TryGetValue(layerName, out int layer))
				layers[layerName] = layer = layers.Count + 7;
			return layer;
		}
	}
}
