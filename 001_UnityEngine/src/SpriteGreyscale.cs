/*
 * Greys the Graphic on this object by writing a clamped 0..1 amount into its material, copying
 * that material once so only this object changes. Awake applies the serialized value, and each set
 * of amount applies again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> How grey (0..1) the graphic on this object is drawn: sets "_GreyscaleAmount" on its material. </summary>
public class SpriteGreyscale : MonoBehaviour
{
	private const string AMOUNT_PROPERTY = "_GreyscaleAmount";

	private Material instanceMaterial;

	[Range(0f, 1f)]
	[SerializeField] private float greyscaleAmount;

	public float amount
	{
		get { return greyscaleAmount; }
		set
		{
			greyscaleAmount = Mathf.Clamp01(value);
			Apply();
		}
	}

	private void Awake()
	{
		Apply();
	}

	private void OnDestroy()
	{
		if (instanceMaterial != null)
		{
			Destroy(instanceMaterial);
		}
	}

	private void Apply()
	{
		Graphic graphic = GetComponent<Graphic>();
		if (graphic != null && instanceMaterial == null && graphic.material != null)
		{
			// Made at most once while instanceMaterial is null; OnDestroy destroys this copy.
			instanceMaterial = new Material(graphic.material);
			graphic.material = instanceMaterial;
		}
		Material material = graphic != null ? graphic.material : null;
		if (material != null)
		{
			material.SetFloat(AMOUNT_PROPERTY, greyscaleAmount);
		}
	}
}
