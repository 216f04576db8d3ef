using UnityEngine;
using System.Collections.Generic;

public class UILobbyItemListMananger : MonoBehaviour {

	public GameObject prefab;

	public List<GameObject> parents = new List<GameObject>();

	[HideInInspector]
	public static readonly ImageTag[,] IMAGETAG_ICON = new ImageTag[,] {
		{ ImageTag.img_Lobby_BurningSoulIcon_mono, ImageTag.ITEM_LOBBY_BURNINGSOUL }
		,{ ImageTag.img_Lobby_SuperChargeIcon_mono, ImageTag.ITEM_LOBBY_SUPERCHARGE }
		,{ ImageTag.img_Lobby_MaxPowerIcon_mono, ImageTag.ITEM_LOBBY_MAXPOWER }
		,{ ImageTag.img_Lobby_ShieldIcon_mono, ImageTag.ITEM_LOBBY_SHIELD }
		,{ ImageTag.img_Lobby_SuperBurstCapsuleIcon_mono, ImageTag.ITEM_LOBBY_SUPERBURSTCAPSULE }
	};

	/// <summary>
	/// Prices by slot index; slots beyond this list get price 0.
	/// </summary>
	private int[] prices = new int[] { 2000, 2000, 1000, 2000, 1000 };

	// 로비아이템 선택안했을 경우 나타나는 기본 설명 텍스트의 LocalizationTag
	private LocalizationTag defaultDescLocalTag = LocalizationTag.UI_READY_LOBBYITEM_DESCRIPTION_DEFAULT;
	// 로비아이템별 설명 텍스트의 LocalizationTag. idx에 따라 접근함
	private LocalizationTag[] decriptionLocalTags = new LocalizationTag[]{
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_BURNINGSOUL, 
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_SUPERCHARGE, 
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_MAXPOWER,
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_SHIELD,
		LocalizationTag.UI_LOBBYITEM_DESCRIPTION_MAGNET
	};

	/// <summary>
	/// 로비아이템 설명 Label
	/// </summary>
	public UILabel selectedItemDescriptionLabel;

	/// <summary>
	/// 1기가 선택 중인 로비 아이템 idx
	/// </summary>
	private int _idx = -1;

	void Start()
	{
		if ( null == prefab )
			return;

		// The item index is the parent's position, so parents must be in the same order as the
		// icon, price and description tables.
		for ( int i = 0; i < parents.Count; i++ )
		{
			if ( null == parents[ i ] )
				continue;

			GameObject newObj = NGUITools.AddChild( parents[ i ], prefab );
			if ( null == newObj )
				continue;

			UILobbyItemListItem item = newObj.GetComponent<UILobbyItemListItem>();
			if ( null == item )
				continue;

			// 인덱스에 따라 (없으면 만들고, 있으면) 세팅
			if ( null == item.manager )
				item.manager = this;

			item.index = i;

			// 갯수 정보로
			int itemValue = 0;
			PlayerBaseInformationManager.Instance.lobbyItem.TryGetValue ( item.index, out itemValue );
			item.SetCount ( itemValue );

			// 각각의 인덱스에 알맞는 아이콘
			ImageTag imageTag = ImageTag.none;
			if ( i < IMAGETAG_ICON.GetLength( 0 ) )
				imageTag = IMAGETAG_ICON[ i, 1 ];
			item.SetIcon( imageTag ); 

			int price = 0;
			if ( i < prices.Length )
				price = prices[ i ];
			item.SetPrice( price );

			// 각각의 아이템의 구매 체크 여부 (파라미터 PSM 을 바로 쓰지 않는 것은 UILobbyItemListitem 에는 Idx 정보가 없기 때문에.. )
			item.SetCheck( PlayerStatusManager.Instance.purchasedLobbyItems[ i ], true );
		}

		SetSelectedItemInfo(_idx);
	}

	/// <summary>
	/// set selected item info label
	/// </summary>
	/// <param name="index"></param>
	public void SetSelectedItemInfo(int index) {
		_idx = index;

		if ( null != selectedItemDescriptionLabel )
		{
			// An index out of range, such as the initial -1, shows the default description.
			if(_idx < 0 || _idx >= decriptionLocalTags.Length)
				selectedItemDescriptionLabel.text = Localization.Get(defaultDescLocalTag);
			else
				selectedItemDescriptionLabel.text = Localization.Get(decriptionLocalTags[_idx]);
		}
	}

	void OnEnable()
	{
		OnLocalize ();
	}

	/// <summary>
	/// Text is refreshed on enable and on language change so the description follows the current
	/// language.
	/// </summary>
	void OnLocalize()
	{
		SetSelectedItemInfo (_idx);
	}
}
