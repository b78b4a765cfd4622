/*
 * Shows one of two buttons depending on a fold flag and forwards their presses to callbacks that
 * the owner sets. Unfold chooses which button is active. Pressing the folded button runs the fold
 * callback, and pressing the unfolded button runs the unfold callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ManagementWindowFoldButton : MonoBehaviour
{
	private void Awake() {
		// Applies the stored flag so that only the button for the current state starts active; a
		// button that is not assigned is skipped.
		this.Unfold(this.isUnfolded);
	}
	
	public bool interactable {
		set {
			if (this.foldedButton != null) {
				this.foldedButton.interactable = value;
			}

			if (this.unfoldedButton != null) {
				this.unfoldedButton.interactable = value;
			}
		}
	}

	public void SetFoldCallback(Action callback) {
		this.foldCallback = callback;
	}

	public void SetUnfoldCallback(Action callback) {
		this.unfoldCallback = callback;
	}

	public void OnPressFoldedButton() {
		if (this.foldCallback != null) {
			this.foldCallback();
		}
	}

	public void OnPressUnfoldedButton() {
		if (this.unfoldCallback != null) {
			this.unfoldCallback();
		}
	}

	public void Unfold(bool value) {
		this.isUnfolded = value;
		
		if (this.foldedButton != null) {
			this.foldedButton.gameObject.SetActive(!this.isUnfolded);
		}
		
		if (this.unfoldedButton != null) {
			this.unfoldedButton.gameObject.SetActive(this.isUnfolded);
		}
	}

	[SerializeField]
	private Button foldedButton;
	
	[SerializeField]
	private Button unfoldedButton;

	private bool isUnfolded;

	private Action foldCallback;

	private Action unfoldCallback;
}
