using UnityEngine;

public class UILobbyItemListItem : MonoBehaviour {

	// ICON
	public UISprite iconSprite;

	// COUNT
	public UILabel countLabel;

	// PRICE
	public UILabel priceLabel;

	// 매니저
	public UILobbyItemListMananger manager;

	// INDEX
	public int index = -1;

	//가격
	private int _price;

	//로비아이템 선택 여부
	private bool _check; 

	//로비아이템 구매에 SoftCash가 사용됐는지의 여부 (true)
	private bool _goldUsage = false;

	/// <summary>
	/// 아이콘 교체
	/// </summary>
	/// <param name="imageTag"></param>
	public void SetIcon( ImageTag imageTag )
	{
		if ( null == iconSprite )
			return;

		CartonUnityHelper.ChangeIconImage( imageTag, iconSprite );
	}


	/// <summary>
	/// 아이템 갯수 처리
	/// </summary>
	/// <param name="count"></param>
	public void SetCount( int count )
	{
		if ( null == countLabel )
			return;

		countLabel.text = string.Format( "x{0}", count );
	}

	/// <summary>
	/// 아이템 가격 처리
	/// </summary>
	/// <param name="price"></param>
	public void SetPrice( int price )
	{
		_price = price;
		
		if ( null == priceLabel )
			return;

		priceLabel.text = CartonUnityHelper.SeperatedPointString( _price );
	}

	/// <summary>
	/// 선택 여부 반영
	/// </summary>
	/// <param name="check"></param>
	public void SetCheck( bool check, bool isInit = false )
	{
		_check = check;

		checkUsableToggle(isInit);

		// 각각의 인덱스이 PSM 의 구매 콜렉션에 반영
		if ( null != PlayerStatusManager.Instance && index >= 0 && index < PlayerStatusManager.Instance.purchasedLobbyItems.Length )
			PlayerStatusManager.Instance.purchasedLobbyItems[ index ] = _check;		// 선택인지 아닌지를 PSM에 기록


		// 아이콘 교체
		if ( false == _check ) // 선택 안함
			SetIcon( UILobbyItemListMananger.IMAGETAG_ICON[ index, 0 ] );
		else // 선택
			SetIcon( UILobbyItemListMananger.IMAGETAG_ICON[ index, 1 ] );
	}

	void OnClick()
	{
		// 선택한 아이템에 대한 정보 출력 --> 선택은 사용을 의미
		if (manager != null)
						manager.SetSelectedItemInfo (index);

		// Toggles the selection; checkUsableToggle may undo it when the item is missing or gold is
		// short.
		SetCheck( !_check );
	}

	/// <summary>
	/// 버튼 활성화하여 아이템 사용 여부 결정
	/// </summary>
	private void checkUsableToggle(bool isInit = false) 
	{
		int itemValue = 0;
		// An index missing from the owned-item map can never be selected.
		if (!PlayerBaseInformationManager.Instance.lobbyItem.TryGetValue (index, out itemValue))
		{
			_check = false;
			return;
		}

		if (_check)
		{
			//선택
			//로비아이템 개수가 남아있는지 체크
			if (itemValue <= 0)
			{
				// With none owned, selecting buys one: the price is taken from gold now and
				// recorded as used gold.
				int gold = PlayerBaseInformationManager.Instance.gold - _price;
				//남은 아이템이 없으면 골드만큼 나가도록 체크
				if (gold < 0)
				{
					_check = false;
					if(isInit)
						return;
					UIMessageBox.showAddGold();
				} else {//구매
					_goldUsage = true;
					PlayerBaseInformationManager.Instance.gold = gold;
					PlayerStatusManager.Instance.usedGoldToBuyLobbyItem += _price;
                    UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
				}
			} else {//사용중
				// The count shows one fewer while an owned item is selected.
				SetCount( itemValue-1 );
			}
		} else {
			//해제
			if(isInit)
				return;
			//이전에 구매했으면서 선택을 취소하려 한 경우
			if (_goldUsage)
			{
				_goldUsage = false;
				PlayerBaseInformationManager.Instance.gold += _price;
				PlayerStatusManager.Instance.usedGoldToBuyLobbyItem -= _price;
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
			} 
			else//구매는 안하고 해제만 한 경우
				SetCount( itemValue );
		}
	}
}
