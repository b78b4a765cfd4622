/*
 * Shows a shop offer as a button: the item sold with its amount and the currency item with its
 * price. SetupItem stores both entities and amounts, sets the name and icons, then RefillAmounts
 * checks backpack and cargo for the currency and enables or tones down the button. Awake
 * subscribes to inventory changes and OnDestroy unsubscribes, so the check reruns after any item
 * change. SetupItem must run before the first change arrives, because RefillAmounts reads
 * currencyItemEntity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Coffee.UIExtensions;

public class ShopItemEventButton : AbstractEventButton {
	public BaseItemEntity shopItemEntity { get; private set; }
	public uint shopItemAmount { get; private set; }
	
	public BaseItemEntity currencyItemEntity { get; private set; }
	public uint currencyItemAmount { get; private set; }
	
	[SerializeField]
	private Image shopIcon;
	
	[SerializeField]
	private UIEffect shopIconEffect;
	
	[SerializeField]
	private Text shopAmountLabel;
	
	[SerializeField]
	private UIEffect shopAmountLabelEffect;
	
	[SerializeField]
	private Image currencyIcon;
	
	[SerializeField]
	private UIEffect currencyIconEffect;
	
	[SerializeField]
	private Text currencyAmountLabel;
	
	[SerializeField]
	private UIEffect currencyAmountLabelEffect;
	
	[SerializeField]
	private ButtonSpritesSet normalSpritesSet;
	
	[SerializeField]
	private ButtonSpritesSet unavailableSpritesSet;
	
	protected override void Awake() {
		base.Awake();
		
		GamerController.gamer.inventoryInfo.onItemChanged += OnAnyItemChanged;
	}
	
	protected override void OnDestroy() {
		// Unsubscribes before base cleanup so the gamer's inventory keeps no handler pointing at a
		// destroyed button.
		GamerController.gamer.inventoryInfo.onItemChanged -= OnAnyItemChanged;
		base.OnDestroy();
		
		shopItemEntity = null;
		shopItemAmount = 0;
		currencyItemEntity = null;
		currencyItemAmount = 0;
	}
	
	public void SetupItem(BaseItemEntity shopItemEntity, uint shopItemAmount, BaseItemEntity currencyItemEntity, uint currencyItemAmount) {
		this.shopItemEntity = shopItemEntity;
		this.shopItemAmount = shopItemAmount;
		this.currencyItemEntity = currencyItemEntity;
		this.currencyItemAmount = currencyItemAmount;
		
		text = LocaleResources.GetStringByName(shopItemEntity.NameLocaleKey);
		
		if (shopIcon != null) {
			shopIcon.sprite = Resources.Load<Sprite>(shopItemEntity.IconName);
		}
		
		if (currencyIcon != null) {
			currencyIcon.sprite = Resources.Load<Sprite>(currencyItemEntity.IconName);
		}
		
		RefillAmounts();
	}
	
	private void RefillAmounts() {
		// Searches backpack and cargo for currencyItemAmount of the currency; isReady decides
		// whether the offer can be bought.
		QueryFindRequiredInventoryItem requiredCurrencyItemQuery = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(currencyItemEntity.Id, currencyItemAmount, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
		
		SetEnabled(requiredCurrencyItemQuery.isReady);
		
		if (shopAmountLabel != null) {
			shopAmountLabel.text = shopItemAmount.ToString();
		}
		
		if (currencyAmountLabel != null) {
			// Shows owned against required, so owning 3 of a price of 5 gives "3/5".
			currencyAmountLabel.text = requiredCurrencyItemQuery.totalAmount + "/" + requiredCurrencyItemQuery.requiredAmount;
		}
	}
	
	private void OnAnyItemChanged(int slotId, EInventoryLocation location) {
		RefillAmounts();
	}
	
	public override void SetEnabled(bool value) {
		base.SetEnabled(value);
		
		// Tone 0 leaves the graphics as they are, while tone 1 applies the full tone effect to
		// mark the offer unavailable.
		float toneLevel = value ? 0.0f : 1.0f;
		
		if (shopIconEffect != null) {
			shopIconEffect.toneLevel = toneLevel;
		}
		
		if (shopAmountLabelEffect != null) {
			shopAmountLabelEffect.toneLevel = toneLevel;
		}
		
		if (currencyIconEffect != null) {
			currencyIconEffect.toneLevel = toneLevel;
		}
		
		if (currencyAmountLabelEffect != null) {
			currencyAmountLabelEffect.toneLevel = toneLevel;
		}
		
		if (button != null) {
			// Swaps the button sprites so its look matches availability.
			button.CopySprites(value ? normalSpritesSet : unavailableSpritesSet);
		}
	}
}
