/*
 * Holds a tooltip trigger type and the title and description locale keys for it, and caches its
 * own RectTransform when it wakes.
 */
using UnityEngine;

public class PopupTooltipBehaviour : MonoBehaviour
{
	[SerializeField, HideInInspector] public EPopupTooltipBehaviourType triggerType;
	[SerializeField, HideInInspector] public bool isEnum = true;
	[SerializeField, HideInInspector] public string titleLocaleKey = string.Empty;
	[SerializeField, HideInInspector] public string descLocaleKey = string.Empty;

	public RectTransform rectTransform { get; private set; }

	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}
}
