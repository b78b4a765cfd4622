using UnityEngine;

/// <summary> Marks a sprite drawn with the outline material; its SpriteRenderer's material takes the "_OutlineColor". </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteOutliner : MonoBehaviour
{
}
