/*
 * Declares navigation modes and an internal paging contract for scroll-snap components, the
 * contract being visible only inside its assembly.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode
	{
		Auto,
		Manual,
	}

	#region ScrollSnap Interface
	internal interface IScrollSnap
	{
		void ChangePage(int page);
		void SetLerp(bool value);
		int CurrentPage();
		void StartScreenChange();
	}

	#endregion ScrollSnap Interface
}
