using UnityEngine;

/// <summary> The fog around the camera: keeps the point it is centred on. </summary>
public class Fog : MonoBehaviour
{
	public Vector3 center { get; private set; }

	public void SetFogCenter(Vector3 position)
	{
		center = position;
	}
}
