using UnityEngine;

// Where a church or map character's banter shows: its BANTER_SOCKET, else above it.
public class CharacterInBanterPosition : IBanterPosition
{
	private readonly AbstractBaseCharacterIn character;

	public CharacterInBanterPosition(AbstractBaseCharacterIn character)
	{
		this.character = character;
	}

	/// <summary>
	/// Inactive characters show no banter.
	/// </summary>
	public bool valid { get { return character != null && character.gameObject.activeInHierarchy; } }

	public Vector3 worldPosition
	{
		get
		{
			Vector3 position;
			if (character == null)
			{
				return Vector3.zero;
			}
			// Without the socket, it shows a fixed 2 units above the position.
			return character.GetSocketWorldPosition(Constants.Sockets.BANTER_SOCKET, out position) ? position : character.transform.position + Vector3.up * 2f;
		}
	}
}
