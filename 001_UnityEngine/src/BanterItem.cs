/*
 * UI label that shows a localized banter line and, every frame, moves itself to the screen point
 * of the banter's world position on the given canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class BanterItem : AbstractUIItem
{
    [SerializeField]
    private Text label;

	public BanterInfo info { get; private set; }

	public Canvas canvas { get; private set; }

	public void SetupBanter(BanterInfo info, Canvas canvas)
	{
		this.info = info;
		this.canvas = canvas;
		if (label != null)
		{
			label.text = LocaleResources.GetStringByName(info.localeKey);
		}
	}

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the label follows the world position as
    /// it stands at the end of that frame.
    /// </summary>
    public void LateUpdate()
    {
        UpdatePosition();
    }

	private void UpdatePosition()
	{
		if (info != null && info.position != null)
		{
			ScreenHelper.SetUIPosition(rectTransform, canvas, info.position.worldPosition, Vector2.zero);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Dropping the references stops UpdatePosition from reading the banter after destruction.
		info = null;
		canvas = null;
	}
}
