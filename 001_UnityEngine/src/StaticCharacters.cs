/*
 * Shared EmptyCharacter instance used to stand for no character.
 */
using UnityEngine;

public static class StaticCharacters {
	public static readonly ICharacter EMPTY = new EmptyCharacter();
}
