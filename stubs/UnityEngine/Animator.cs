// Stands in for Unity's engine: Animator and AnimationClip (records nothing, plays nothing).
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>Unity's hash of a state or parameter name: the CRC-32 of the string.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return (int)~crc;
		}

		public void SetTrigger(int id) { }
		public void ResetTrigger(int id) { }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}
}
