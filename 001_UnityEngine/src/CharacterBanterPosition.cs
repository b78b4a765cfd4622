/*
 * Gives the banter code a spot over a battle character and reports it unusable once the character
 * is missing or no longer alive.
 */
using UnityEngine;

// Where a battle character's banter shows: its BANTER_SOCKET, else above it.
public class CharacterBanterPosition : IBanterPosition
{
	private readonly Character character;

	public CharacterBanterPosition(Character character)
	{
		this.character = character;
	}

	public bool valid { get { return character != null && character.isAlive; } }

	public Vector3 worldPosition
	{
		get
		{
			Vector3 position;
			if (character == null)
			{
				return Vector3.zero;
			}
			// With no socket the text sits sizeUI.y above the root, e.g. 1.5 puts it at root + (0,
			// 1.5, 0).
			return character.GetSocketWorldPosition(Constants.Sockets.BANTER_SOCKET, out position) ? position : character.transform.position + Vector3.up * character.sizeUI.y;
		}
	}
}
