/*
 * Holds a global buff for a UI item and shows its sprite on an optional icon; destruction drops
 * the buff reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalBuffModifierItem : AbstractUIItem {
	public GlobalBuff buff { get; private set; }
	
	[SerializeField]
	private Image icon;
	
	public void SetupGlobalBuff(GlobalBuff buff) {
		this.buff = buff;
		
		if (icon != null) {
			icon.sprite = buff.sprite;
		}
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		
		buff = null;
	}
}
