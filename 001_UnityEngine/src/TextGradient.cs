using UnityEngine;

/// <summary> A two-color gradient over the text of this object (a mesh effect in the game; here its settings). </summary>
public class TextGradient : MonoBehaviour
{
	public enum Type
	{
		Vertical,
		Horizontal
	}

	[SerializeField] private Type gradientType = Type.Vertical;
	[Range(-1.5f, 1.5f)]
	[SerializeField] private float offset;
	[SerializeField] private bool backwards;
	[SerializeField] private Color top = Color.white;
	[SerializeField] private Color bottom = Color.black;

	public void SetColors(Type gradientType, float offset, bool backwards, Color top, Color bottom)
	{
		this.gradientType = gradientType;
		this.offset = offset;
		this.backwards = backwards;
		this.top = top;
		this.bottom = bottom;
	}
}
