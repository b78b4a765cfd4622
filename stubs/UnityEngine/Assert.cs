// Stands in for Unity's engine: UnityEngine.Assertions (the scripts only import the namespace).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null)
		{
			if (!condition)
			{
				Debug.LogError("Assertion failed: " + message);
			}
		}
	}
}
