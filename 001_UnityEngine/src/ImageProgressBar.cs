using UnityEngine;
using UnityEngine.UI;

/// <summary> A bar filling an Image: progress (0..1) moves the fill there smoothly, SetProgress at once. </summary>
public class ImageProgressBar : MonoBehaviour
{
	[SerializeField] private Image fillImage = null;
	[SerializeField] private float speed = 1f;

	private float target;
	private float current;

	public float progress
	{
		get { return target; }
		set { target = Mathf.Clamp01(value); }
	}

	public void SetProgress(float value)
	{
		target = current = Mathf.Clamp01(value);
		Apply();
	}

	private void Update()
	{
		if (current != target)
		{
			current = Mathf.MoveTowards(current, target, speed * Time.deltaTime);
			Apply();
		}
	}

	private void Apply()
	{
		if (fillImage != null)
		{
			fillImage.fillAmount = current;
		}
	}
}
