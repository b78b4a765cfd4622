// Stands in for Unity's engine: 2D physics queries (they hit nothing), colliders and rigidbodies (state holders).
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public float distance { get; set; }
		public Vector2 point { get; set; }
	}

	public class Collider2D : Behaviour { }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
	}

	public static class Physics2D
	{
		/// <summary>Hits nothing: returns 0 and leaves the results untouched.</summary>
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -5) => 0;
	}
}
