/*
 * Screen-space label for one world map location that follows the location's tooltip point in every
 * LateUpdate, appears on hover enter and disappears on hover exit. SetupLocation must run first,
 * because OnDestroy unsubscribes from the location it stored.
 */
using UnityEngine;
using Coffee.UIExtensions;

public class WorldMapHUDWindowLocationItem : AbstractUIItem
{
	private static readonly int ANIM_SHOW = Animator.StringToHash("show");

	[SerializeField] private Animator anim = null;
	[SerializeField] private GameObject container = null;
	[SerializeField] private LocalizedText nameLabel = null;
	[SerializeField] private UIEffect nameLabelEffect = null;
	[SerializeField] private UIEffect backgroundEffect = null;

	private Canvas canvas;

	public AbstractWorldMapLocation location { get; private set; }

	public void SetupLocation(Canvas canvas, AbstractWorldMapLocation location)
	{
		this.canvas = canvas;
		this.location = location;

		this.location.onHoverEnter += OnLocationHoverEnter;
		this.location.onHoverExit += OnLocationHoverExit;
		// The item destroys itself through OnLocationDestroyed when its location is destroyed.
		this.location.onDestroyed += OnLocationDestroyed;

		if (nameLabel != null)
		{
			nameLabel.LocaleKey = location.GetLocaleKey(); ;
		}
	}

	protected override void OnDestroy()
	{
		location.onDestroyed -= OnLocationDestroyed;
		location.onHoverEnter -= OnLocationHoverEnter;
		location.onHoverExit -= OnLocationHoverExit;
		location = null;
		canvas = null;

		base.OnDestroy();
	}

	private void OnLocationHoverEnter()
	{
		Show();
	}

	private void OnLocationHoverExit()
	{
		Hide();
	}

	private void OnLocationDestroyed()
	{
		DestroySelf();
	}

	private void LateUpdate()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (location != null)
		{
			ScreenHelper.SetUIPosition(rectTransform, canvas, location.tooltipPosition, Vector2.zero);
		}
	}

	public void OnButtonClick()
	{
		if (location != null)
		{
			location.Use();
		}
	}

	public void Show()
	{
		// Acts only on an inactive container, so the show trigger fires once per change from
		// hidden to shown, not on every hover event.
		if (container != null && !container.activeSelf)
		{
			container.SetActive(true);
			// Tone 0 leaves an available location in colour; 1 applies the full tone effect to an
			// unavailable or missing one.
			var toneLevel = (location != null) && location.isAvailable ? 0.0f : 1.0f;

			if (backgroundEffect != null)
			{
				backgroundEffect.toneLevel = toneLevel;
			}

			if (nameLabelEffect != null)
			{
				nameLabelEffect.toneLevel = toneLevel;
			}

			if (anim != null)
			{
				anim.SetTrigger(ANIM_SHOW);
			}
		}
	}

	public void Hide()
	{
		if (container != null && container.activeSelf)
		{
			container.SetActive(false);
		}
	}
}
