/*
 * Previous and next buttons with a page label for a paged list. SetupScript sets the page quietly,
 * while button presses go through ChangePage, which ignores moves out of range and raises
 * onPageIndexChanged only on a real change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Previous/next page buttons with a "page/count" label; a page change raises onPageIndexChanged. </summary>
public class PageScroll : MonoBehaviour
{
	[SerializeField] private Button prevButton = null;
	[SerializeField] private Button nextButton = null;
	[SerializeField] private Text pageLabel = null;

	private int pageCount;

	public int CurrentPageIndex { get; private set; }

	public event Action<int> onPageIndexChanged;

	/// <summary> Sets the page and the page count without raising the event. </summary>
	public void SetupScript(int pageIndex, int pageCount)
	{
		this.pageCount = Mathf.Max(pageCount, 0);
		// A count of zero or less becomes 0 and the index becomes 0; for example, page 7 of 5
		// clamps to index 4.
		CurrentPageIndex = Mathf.Clamp(pageIndex, 0, Mathf.Max(this.pageCount - 1, 0));
		UpdateView();
	}

	public void OnPressPrevButton()
	{
		ChangePage(CurrentPageIndex - 1);
	}

	public void OnPressNextButton()
	{
		ChangePage(CurrentPageIndex + 1);
	}

	private void ChangePage(int pageIndex)
	{
		// Out-of-range and same-page moves do nothing, so presses at the ends raise no event.
		if (pageIndex < 0 || pageIndex >= pageCount || pageIndex == CurrentPageIndex)
		{
			return;
		}
		CurrentPageIndex = pageIndex;
		UpdateView();
		if (onPageIndexChanged != null)
		{
			onPageIndexChanged(pageIndex);
		}
	}

	private void UpdateView()
	{
		if (prevButton != null)
		{
			prevButton.interactable = CurrentPageIndex > 0;
		}
		if (nextButton != null)
		{
			nextButton.interactable = CurrentPageIndex < pageCount - 1;
		}
		if (pageLabel != null)
		{
			// Index 2 of 5 shows "3/5", and an empty list shows "0/0".
			pageLabel.text = (pageCount > 0 ? CurrentPageIndex + 1 : 0) + "/" + pageCount;
		}
	}
}
