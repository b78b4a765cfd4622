using UnityEngine;

/// <summary> A place in the church where a hero or an NPC stands, found by its name or index. </summary>
public class ChurchCharacterPlaceholder : MonoBehaviour
{
	[SerializeField]
	private bool _flipX;

	public bool flipX { get { return _flipX; } }
	public Vector3 worldPosition { get { return transform.position; } }
}
