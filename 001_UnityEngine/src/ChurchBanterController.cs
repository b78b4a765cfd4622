using UnityEngine;

/// <summary> The phrases said in the church: one at a time, a random one of the speaker's keys. </summary>
public class ChurchBanterController : MonoBehaviour
{
	private BanterSubController subController;

	private void Awake()
	{
		subController = gameObject.AddComponent<BanterSubController>();
	}

	public bool ShowBanter(string[] localeKeys, IBanterPosition position)
	{
		if (localeKeys == null || localeKeys.Length == 0 || subController == null)
		{
			return false;
		}
		return subController.ShowBanter(localeKeys.Random(), position);
	}
}
