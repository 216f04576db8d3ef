/*
 * Lobby shop entry for a random lobby item. It shows the price, can pick one of four item kinds at
 * random, and buys the item for gold. Start fetches the shop element and shows the default random
 * icon and texts, since _idx starts at -1. UpdateRandomLobbyItemInformation picks a kind by the
 * weights in percents, stores it in PlayerStatusManager and shows its icon, name and description.
 * IMAGETAG_ICON, nameLocalTags, decriptionLocalTags and percents are parallel arrays indexed by
 * that kind.
 */
using UnityEngine;

public class UIRandomLobbyItem : MonoBehaviour {
	[HideInInspector] public static readonly ImageTag[] IMAGETAG_ICON = new ImageTag[] {
		ImageTag.ITEM_LOBBY_RANDOM_ATTACKPOTION,
		ImageTag.ITEM_LOBBY_RANDOM_HPPOTION,
		ImageTag.ITEM_LOBBY_RANDOM_COINBONUS,
		ImageTag.ITEM_LOBBY_RANDOM_SCOREBONUS,
	};
	
	public UISprite	iconSprite;
	
	public UILabel	priceLabel;
	
	public UILabel selectedItemNameLabel;
	public UILabel selectedItemDescriptionLabel;
	
	private ShopElement	_element;
	
	private ImageTag		defaultImageTag = ImageTag.ITEM_LOBBY_RANDOM;
	private LocalizationTag	defaultNameLocalTag = LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_PART_0;
	private LocalizationTag defaultDescLocalTag = LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_PART_1;
	
	private LocalizationTag[] nameLocalTags = new LocalizationTag[] {
		LocalizationTag.UI_DESCRIPTION_ATTACKBONUS,
		LocalizationTag.UI_DESCRIPTION_HPBONUS,
		LocalizationTag.UI_DESCRIPTION_GOLDBONUS,
		LocalizationTag.UI_DESCRIPTION_SCOREBONUS
	};
	
	private LocalizationTag[] decriptionLocalTags = new LocalizationTag[] {
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_ATK,
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_HP,
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_GOLD,
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_SCORE
	};
	
	/// <summary>
	/// Weights per kind, in the same order as the icon and text arrays.
	/// </summary>
	private float[] percents = new float[] {
		25, 25, 25, 25
	};
	
	private int _idx = -1;

	private void Start ()
	{
		_element = ShopContainer.Instance.GetElement(Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM);
		
		setPriceLabel();
		
		SetInfo(_idx);
	}
	
	public void SetIcon ( ImageTag imageTag )
	{
		if ( null == iconSprite )
			return;
		
		CartonUnityHelper.ChangeIconImage(imageTag, iconSprite);
	}
	
	public void UpdateRandomLobbyItemInformation ()
	{
		// With these weights the cumulative ranges are [0,25], (25,50], (50,75] and (75,100]; e.g.
		// 37.2 falls in (25,50] and picks index 1. Only the first range includes its lower end.
		float value = UnityEngine.Random.Range(0f, 100f);
		int i = 0, prevIndex = 0;
		float min = 0f, max = 0f;
		
		for (i = 0; i < percents.Length; i++) {
			prevIndex = i - 1;
			
			min = prevIndex < 0 ? 0f : min + percents[prevIndex];
			max += percents[i];

			if (i == 0 ? value >= min && value <= max : value > min && value <= max) {
				//해당 구간안에 들어있는 경우 멈춤
				break;
			}
		}
		
		// If no range matched, the loop ends with i equal to the length and the last kind is used.
		if (i >= percents.Length) {
			i = percents.Length - 1;
		}
		
		PlayerStatusManager.Instance.randomLobbyItemIndex = i;
		
		SetInfo(i);
	}
	
	public void OnRandomLobbyItemButtonClick ()
	{
		if (null == _element) {
			return ;
		}
		
		// A shortfall opens the add-gold box instead of buying.
		if ( PlayerBaseInformationManager.Instance.gold - _element.price_value < 0 ) {
			UIMessageBox.showAddGold();
			return;
		}
		
		PlayerBaseInformationManager.Instance.BuyItemProc(_element.index, false);
	}
	
	private void setPriceLabel ()
	{
		if (null == priceLabel) 
			return;
		
		// With no shop element the price shows 0.
		priceLabel.text = CartonUnityHelper.SeperatedPointString( (_element != null) ? _element.price_value : 0);
	}
	
	/// <summary>
	/// Any index outside the arrays, including the starting -1, shows the default icon and texts.
	/// </summary>
	private void SetInfo ( int index )
	{
		_idx = index;
		
		if (_idx < 0 || _idx >= IMAGETAG_ICON.Length) {
			SetIcon(defaultImageTag);
		} else {
			SetIcon(IMAGETAG_ICON[_idx]);
		}
		
		if ( selectedItemNameLabel != null ) {
			if ( _idx < 0 || _idx >= nameLocalTags.Length ) {
				selectedItemNameLabel.text = Localization.Get(defaultNameLocalTag);
			}
			else {
				selectedItemNameLabel.text = Localization.Get(nameLocalTags[_idx]);
			}
		}
		
		if ( selectedItemDescriptionLabel != null ) {
			if ( _idx < 0 || _idx >= decriptionLocalTags.Length ) {
				selectedItemDescriptionLabel.text = Localization.Get(defaultDescLocalTag);
			}
			else {
				selectedItemDescriptionLabel.text = Localization.Get(decriptionLocalTags[_idx]);
			}
		}
	}
	
	/// <summary>
	/// Re-applies the current kind each time the object is enabled. OnLocalize does the same, so
	/// the texts are fetched again through Localization.Get.
	/// </summary>
	private void OnEnable ()
	{
		OnLocalize();
	}
	
	private void OnLocalize ()
	{
		SetInfo(_idx);
	}
}
