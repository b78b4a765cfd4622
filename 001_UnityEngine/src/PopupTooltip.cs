/*
 * Builds a hover tooltip from cloned template rows and fades it in beside a target rectangle. A
 * caller passes Show a PopupTooltipData; its data object gets this tooltip in Build and returns
 * whether anything should appear. Each Add method clones a hidden template and records the clone
 * in items, so Hide and Clear can destroy every row before the next build. LateUpdate then raises
 * the CanvasGroup alpha after the delay and re-places the tooltip each frame. It flips the
 * tooltip's pivot so the tooltip opens toward the middle of the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTooltip : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private float delay = 0.25f;
	[SerializeField]
	private float showSpeed = 4.0f;
	[SerializeField]
	private RectTransform layout;
	[SerializeField]
	private Color backgroundGreyColor;
	[SerializeField]
	private Color backgroundGreenColor;
	[SerializeField]
	private Color backgroundRedColor;
	[SerializeField]
	private PopupTooltipHeader headerTemplate;
	[SerializeField]
	private PopupTooltipFooter footerTemplate;
	[SerializeField]
	private PopupTooltipLocalizedText localizedTextTemplate;
	[SerializeField]
	private PopupTooltipText textTemplate;
	[SerializeField]
	private PopupTooltipSpace spaceTemplate;
	[SerializeField]
	private PopupTooltipImage itemImageTemplate;
	[SerializeField]
	private PopupTooltipWeaknesses weaknessesTemplate;
	[SerializeField]
	private PopupTooltipCharacterIconAndBars characterImageTemplate;
	[SerializeField]
	private PopupTooltipKeyValueText keyValueTextTemplate;

	/// <summary>
	/// Clones created by the Add methods; Clear destroys them and empties the list.
	/// </summary>
	private readonly List<AbstractUIItem> items = new List<AbstractUIItem>();

	/// <summary>
	/// The rect currently shown for; Hide resets it to a default Rect, and the Zero() checks gate
	/// Show, fading and placement on that state.
	/// </summary>
	private Rect targetGUIRect = new Rect();
	private RectTransform rectTransform;

	private Canvas tooltipCanvas;

	/// <summary>
	/// Time.time after which fading in may start; Show sets it to now plus delay.
	/// </summary>
	private float timeToShow;
	private Rect thisGUIRect;
	private Rect boundsScreenRect;

	public class FontSize
	{
		public const int TITLE = 24;
		public const int DESCRIPTION = 20;
		public const int HISTORY = 18;
	}

	public class BackgroundColor
	{
		public static Color grey;
		public static Color green;
		public static Color red;
	}

	private const float BEGIN_END_HEIGHT = 20.0f;

	/// <summary>
	/// Templates are switched off so they never show themselves, and the Add methods activate each
	/// clone explicitly. The inspector colours are copied into the static BackgroundColor so other
	/// code can read them without a reference; with several instances, the last Awake wins.
	/// </summary>
	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();

		if (headerTemplate != null)
		{
			headerTemplate.gameObject.SetActive(false);
		}
		if (footerTemplate != null)
		{
			footerTemplate.gameObject.SetActive(false);
		}
		if (localizedTextTemplate != null)
		{
			localizedTextTemplate.gameObject.SetActive(false);
		}
		if (textTemplate != null)
		{
			textTemplate.gameObject.SetActive(false);
		}
		if (spaceTemplate != null)
		{
			spaceTemplate.gameObject.SetActive(false);
		}
		if (itemImageTemplate != null)
		{
			itemImageTemplate.gameObject.SetActive(false);
		}
		if (weaknessesTemplate != null)
		{
			weaknessesTemplate.gameObject.SetActive(false);
		}
		if (characterImageTemplate != null)
		{
			characterImageTemplate.gameObject.SetActive(false);
		}
		if (keyValueTextTemplate != null)
		{
			keyValueTextTemplate.gameObject.SetActive(false);
		}

		if (canvasGroup != null)
		{
			canvasGroup.alpha = 0.0f;
		}

		BackgroundColor.grey = backgroundGreyColor;
		BackgroundColor.green = backgroundGreenColor;
		BackgroundColor.red = backgroundRedColor;
	}

	public void Show(Canvas canvas, PopupTooltipData tooltipData)
	{
		// Rebuilds only for a new target: repeated calls with the same rect keep the current rows
		// and do not restart the delay.
		if (targetGUIRect.Zero() || targetGUIRect != tooltipData.guiRect)
		{
			// Clears rows from the previous target before Build adds new ones.
			Hide();

			targetGUIRect = tooltipData.guiRect;
			tooltipCanvas = canvas;

			timeToShow = Time.time + delay;

			bool show = tooltipData.data.Build(this);
			if (show)
			{
				UpdatePosition(canvas);
			}
			else
			{
				// Hiding here also destroys any rows Build added before it returned false.
				Hide();
			}
		}
	}

	public void Hide()
	{
		Clear();

		targetGUIRect = new Rect();

		tooltipCanvas = null;

		if (canvasGroup != null)
		{
			canvasGroup.alpha = 0.0f;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void LateUpdate()
	{
		UpdateVisible();
		UpdatePosition(tooltipCanvas);
	}

	/// <summary>
	/// With showSpeed 4, alpha goes from 0 to 1 in about 0.25 seconds once the 0.25 second delay
	/// has passed.
	/// </summary>
	private void UpdateVisible()
	{
		if (canvasGroup == null)
		{
			return;
		}

		if (targetGUIRect.Zero())
		{
			return;
		}

		if (canvasGroup.alpha < 1.0f && Time.time > timeToShow)
		{
			canvasGroup.alpha += Time.deltaTime * showSpeed;
		}
	}

	private void UpdatePosition(Canvas canvas)
	{
		// Reset first, so an early return leaves no stale rect behind.
		thisGUIRect = new Rect();

		if (!gameObject.activeSelf)
		{
			return;
		}

		// Nothing is placed until the fade has visibly started, and never without a CanvasGroup.
		if (canvasGroup == null || canvasGroup.alpha <= 0.0125f)
		{
			return;
		}

		if (targetGUIRect.Zero())
		{
			return;
		}

		thisGUIRect = rectTransform.GetUIRect(canvas);

		Vector2 screenBounds = new Vector2(Screen.width, Screen.height);

		// Shrinks the screen by twice the tooltip size and centres the result. Example: on a
		// 1920x1080 screen with a 400x300 tooltip, the reduced size is 1120x480 at origin
		// (400,300), so x spans 400 to 1520 and y spans 300 to 780.
		Vector2 screenBoundsReduced = new Vector2(screenBounds.x - thisGUIRect.size.x * 2.0f, screenBounds.y - thisGUIRect.size.y * 2.0f);
		boundsScreenRect = new Rect(new Vector2(screenBounds.x * 0.5f - (screenBoundsReduced.x * 0.5f), screenBounds.y * 0.5f - (screenBoundsReduced.y * 0.5f)), screenBoundsReduced);

		// The side of that inner rect where the target's centre falls picks the pivot, so the
		// tooltip opens back toward the screen centre.
		EAnchor screenAnchor = boundsScreenRect.Inside(targetGUIRect.center);
		EAnchor pivotAnchor = ScreenToPivotAnchor(screenAnchor);
		rectTransform.SetPivot(pivotAnchor);

		Rect sceenFillRect = ScreenHelper.ToScreenRect(targetGUIRect);

		// The tooltip's pivot point is placed on the matching edge or corner of the target rect.
		Vector3 wantedScreenPosition = ShiftScreenPositionByPivot(sceenFillRect.center, sceenFillRect.size, pivotAnchor);
		Vector3 canvasWorldPosition = UIUtils.GetWorldPositionFromScreenPosition(wantedScreenPosition, canvas);

		rectTransform.position = canvasWorldPosition;
	}

	/// <summary>
	/// Keeps the horizontal column and maps a top position to a bottom pivot, and middle or bottom
	/// to a top pivot; any other value gives MIDDLE_TOP.
	/// </summary>
	private static EAnchor ScreenToPivotAnchor(EAnchor screenAnchor)
	{
		switch (screenAnchor)
		{
			case EAnchor.LEFT_TOP:
				return EAnchor.LEFT_BOTTOM;
			case EAnchor.LEFT_MIDDLE:
				return EAnchor.LEFT_TOP;
			case EAnchor.LEFT_BOTTOM:
				return EAnchor.LEFT_TOP;

			case EAnchor.MIDDLE_TOP:
				return EAnchor.MIDDLE_BOTTOM;
			case EAnchor.MIDDLE:
				return EAnchor.MIDDLE_TOP;
			case EAnchor.MIDDLE_BOTTOM:
				return EAnchor.MIDDLE_TOP;

			case EAnchor.RIGHT_TOP:
				return EAnchor.RIGHT_BOTTOM;
			case EAnchor.RIGHT_MIDDLE:
				return EAnchor.RIGHT_TOP;
			case EAnchor.RIGHT_BOTTOM:
				return EAnchor.RIGHT_TOP;
			default:
				return EAnchor.MIDDLE_TOP;
		}
	}

	/// <summary>
	/// Moves pos from the target's centre by half its size toward the pivot side, with TOP adding
	/// to y. Example: centre (500,400), size (100,40) and LEFT_BOTTOM give (450,380). Any pivot not
	/// listed leaves pos unchanged.
	/// </summary>
	private static Vector3 ShiftScreenPositionByPivot(Vector3 pos, Vector3 size, EAnchor pivot)
	{
		float halfSizeX = size.x * 0.5f;
		float halfSizeY = size.y * 0.5f;

		switch (pivot)
		{
			case EAnchor.LEFT_TOP:
			case EAnchor.LEFT_MIDDLE:
				pos.x -= halfSizeX;
				pos.y += halfSizeY;
				break;
			case EAnchor.LEFT_BOTTOM:
				pos.x -= halfSizeX;
				pos.y -= halfSizeY;
				break;

			case EAnchor.MIDDLE_TOP:
			case EAnchor.MIDDLE:
				pos.y += halfSizeY;
				break;
			case EAnchor.MIDDLE_BOTTOM:
				pos.y -= halfSizeY;
				break;

			case EAnchor.RIGHT_TOP:
			case EAnchor.RIGHT_MIDDLE:
				pos.x += halfSizeX;
				pos.y += halfSizeY;
				break;
			case EAnchor.RIGHT_BOTTOM:
				pos.x += halfSizeX;
				pos.y -= halfSizeY;
				break;
		}

		return pos;
	}

	/// <summary>
	/// Null entries are skipped, and the list is always emptied afterwards.
	/// </summary>
	private void Clear()
	{
		if (items.Count > 0)
		{
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				if (item != null)
				{
					item.DestroySelf();
					item = null;
				}
			}
			items.Clear();
		}
	}

	/// <summary>
	/// Begin and End add a 20-unit spacer before and after a block of rows.
	/// </summary>
	public void Begin()
	{
		AddSpace(BEGIN_END_HEIGHT);
	}

	public void End()
	{
		AddSpace(BEGIN_END_HEIGHT);
	}

	public void AddHeader(string titleText, string descText)
	{
		// The title is white and the description grey.
		AddHeader(titleText, Color.white, descText, Color.grey);
	}

	public void AddHeader(string titleText, Color titleColor, string descText, Color descColor)
	{
		// Like every Add method, this returns silently when its template is unassigned.
		if (headerTemplate == null)
		{
			return;
		}

		var obj = Instantiate(headerTemplate) as PopupTooltipHeader;
		// The clone copies the inactive state that Awake gave the template, so it must be switched
		// on.
		obj.gameObject.SetActive(true);
		// Passes the clone the layout container.
		obj.SetupScript(layout);
		obj.Setup(new TextInfo(titleText, titleColor, FontSize.TITLE, FontStyle.Normal), new TextInfo(descText, descColor, FontSize.DESCRIPTION, FontStyle.Normal));

		// Recorded so Clear can destroy it on the next Hide.
		items.Add(obj as AbstractUIItem);
	}

	public void AddFooter(string text, Color fontColor, int fontSize, Color backgroundColor)
	{
		if (footerTemplate == null)
		{
			return;
		}

		var obj = Instantiate(footerTemplate) as PopupTooltipFooter;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(new TextInfo(text, fontColor, fontSize, FontStyle.Normal), backgroundColor);

		items.Add(obj as AbstractUIItem);
	}

	public void AddLocalizedText(string localeKey, string additionalText, Color textColor, int fontSize = FontSize.DESCRIPTION, FontStyle fontStyle = FontStyle.Normal)
	{
		if (localizedTextTemplate == null)
		{
			return;
		}

		var obj = Instantiate(localizedTextTemplate) as PopupTooltipLocalizedText;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(new LocalizedTextInfo(localeKey, additionalText, textColor, fontSize, fontStyle));

		items.Add(obj as AbstractUIItem);
	}

	public void AddText(string text, Color textColor, int fontSize = FontSize.DESCRIPTION, FontStyle fontStyle = FontStyle.Normal)
	{
		if (textTemplate == null)
		{
			return;
		}

		var obj = Instantiate(textTemplate) as PopupTooltipText;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(new TextInfo(text, textColor, fontSize, fontStyle));

		items.Add(obj as AbstractUIItem);
	}

	public void AddSpace(float height = 15)
	{
		if (spaceTemplate == null)
		{
			return;
		}

		var obj = Instantiate(spaceTemplate) as PopupTooltipSpace;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(height);

		items.Add(obj as AbstractUIItem);
	}

	public void AddKeyValueText(string keyText, Color keyTextColor, int keyFontSize, string valueText, Color valueTextColor, int valueFontSize)
	{
		if (keyValueTextTemplate == null)
		{
			return;
		}

		var obj = Instantiate(keyValueTextTemplate) as PopupTooltipKeyValueText;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(new TextInfo(keyText, keyTextColor, keyFontSize, FontStyle.Normal), new TextInfo(valueText, valueTextColor, valueFontSize, FontStyle.Normal));

		items.Add(obj as AbstractUIItem);
	}

	public void AddWeaknesses(Dictionary<ECharacterWeakness, float> weaknesses, HashSet<ECharacterWeakness> known)
	{
		if (weaknessesTemplate == null)
		{
			return;
		}

		var obj = Instantiate(weaknessesTemplate) as PopupTooltipWeaknesses;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(weaknesses, known);

		items.Add(obj as AbstractUIItem);
	}

	private void AddImage(PopupTooltipImage imageTemplate, Sprite sprite)
	{
		if (imageTemplate == null)
		{
			return;
		}

		var obj = Instantiate(imageTemplate) as PopupTooltipImage;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(sprite);

		items.Add(obj as AbstractUIItem);
	}

	/// <summary>
	/// Item and ability icons both use itemImageTemplate.
	/// </summary>
	public void AddItemIcon(Sprite sprite)
	{
		AddImage(itemImageTemplate, sprite);
	}

	public void AddAbilityIcon(Sprite sprite)
	{
		AddImage(itemImageTemplate, sprite);
	}

	public void AddCharacterIcon(Sprite sprite, string healthText, float health01, string rageText, float rage01)
	{
		if (characterImageTemplate == null)
		{
			return;
		}

		var obj = Instantiate(characterImageTemplate) as PopupTooltipCharacterIconAndBars;
		obj.gameObject.SetActive(true);
		obj.SetupScript(layout);
		obj.Setup(sprite, healthText, health01, rageText, rage01);

		items.Add(obj as AbstractUIItem);
	}
}
