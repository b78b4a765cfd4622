using UnityEngine;

/// <summary> A place in the church where a hero or an NPC stands, found by its name or index. </summary>
public class ChurchCharacterPlaceholder : MonoBehaviour
{
	public bool flipX;

	public Vector3 worldPosition { get { return transform.position; } }
}
