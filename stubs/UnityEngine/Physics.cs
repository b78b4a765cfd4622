// Stands in for Unity's engine: 2D physics queries (a ray along the view hits the box colliders under its point; other rays hit nothing), colliders and rigidbodies (state holders).
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public float distance { get; set; }
		public Vector2 point { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		internal virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 scale = transform.lossyScale;
			Vector2 d = point - ((Vector2)transform.position + offset);
			return Mathf.Abs(d.x) <= size.x * Mathf.Abs(scale.x) * 0.5f && Mathf.Abs(d.y) <= size.y * Mathf.Abs(scale.y) * 0.5f;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
	}

	public static class Physics2D
	{
		/// <summary>A ray along the view (no 2D direction) hits the active colliders under its origin; any other ray hits nothing.</summary>
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			// Distance and layerMask are ignored in this stub, unlike Unity, which filters hits by
			// both and casts along any direction.
			int count = 0;
			foreach (Collider2D c in direction == Vector2.zero ? Object.FindObjectsOfType<Collider2D>() : new Collider2D[0])
			{
				if (count < results.Length && c.isActiveAndEnabled && c.OverlapPoint(origin))
				{
					results[count++] = new RaycastHit2D { collider = c, point = origin };
				}
			}
			return count;
		}
	}
}
