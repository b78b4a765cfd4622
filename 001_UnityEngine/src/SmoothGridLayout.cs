using UnityEngine;

/// <summary> Lays the active children out in a grid of cells (gridSize) shifted by gridOffset, moving them there smoothly. </summary>
public class SmoothGridLayout : MonoBehaviour
{
	public Vector2 gridSize = new Vector2(100f, 100f);
	public Vector2 gridOffset = Vector2.zero;

	[SerializeField] private int columns = 0;
	[SerializeField] private float smoothSpeed = 10f;

	private void LateUpdate()
	{
		int index = 0;
		float t = Mathf.Clamp01(smoothSpeed * Time.unscaledDeltaTime);
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			int column = columns > 0 ? index % columns : index;
			int row = columns > 0 ? index / columns : 0;
			Vector3 wanted = new Vector3(gridOffset.x + column * gridSize.x, gridOffset.y - row * gridSize.y, child.localPosition.z);
			child.localPosition = Vector3.Lerp(child.localPosition, wanted, t);
			index++;
		}
	}
}
