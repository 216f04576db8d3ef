/*
 * Click handler that opens a message box chosen by type. A sealed artifact slot offers to buy the
 * next closed slot, and a feature in preparation shows a notice. For the slot, OnClick works out
 * the slot index and its price from PRICEINFOS_BUY_ARTIFACTSLOT and keeps the index. The confirm
 * callback sendDataBuyEquipSlot then uses it to check funds, open the slot, record the payment,
 * save, and refresh that slot's UI.
 */
using UnityEngine;

public class UIOnClickShowMessageBox : MonoBehaviour {
	public enum showMessageType {
		sealed_artifact_slot = 0,			// 봉인된 유물 슬롯의 자물쇠를 눌렀을 경우
		coming_soon					// 준비중인 기능의 아이콘을 눌렀을 경우
	}
	
	public showMessageType type;
	
	/// <summary>
	/// Stays -1 until the first click; shared between OnClick and the confirm callback, which reads
	/// it later.
	/// </summary>
	private int _buyArtifactSlotIndex = -1;
	
	private void OnClick ()
	{
		switch (type) {
		case showMessageType.sealed_artifact_slot:
		default:
			if ( null == PlayerBaseInformationManager.Instance ||  null == PlayerBaseInformationManager.Instance.artifactList ) {
				return;
			}
			
			// Counts open slots up to the first negative value; e.g. [4, 0, -1, -1] gives index 2,
			// and the box names slot 3.
			_buyArtifactSlotIndex = 0;
			foreach ( int value in PlayerBaseInformationManager.Instance.artifactList ) {
				if (value < 0) {
					break;
				}
				++_buyArtifactSlotIndex;
			}
			
			if ( _buyArtifactSlotIndex >= Constants.ARTIFACT_SLOT_COUNT ) {
				//모든 장비 칸이 열려있는 경우는 무시
				return;
			}
			
			PriceType priceType = PriceType.cash;
			// Column 0 holds the price type as an int and column 1 the amount; only gold maps to
			// gold, and anything else is shown as cash.
			int priceTypeInt = Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 0];
			if (priceTypeInt == (int)PriceType.gold) {
				priceType = PriceType.gold;
			}
			
			UIMessageBoxIconAmount.showOkCanel(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_BUY_ARTIFACT_SPACE), _buyArtifactSlotIndex + 1), Localization.Get(LocalizationTag.UI_MENU_YES), Localization.Get(LocalizationTag.UI_MENU_NO), new UIMessageBox.buttonClick(sendDataBuyEquipSlot), null, priceType, Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1]);
			break;
		
		case showMessageType.coming_soon:
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_COMINGSOON), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			break;
		}
	}
	
	// 유물 슬롯 열기
	private void sendDataBuyEquipSlot ()
	{
		int money = 0;
		
		// Funds are checked again at confirm time, and an unknown price type is checked against
		// gold. A shortfall opens the add-gold or add-cash box instead of buying.
		switch( Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 0] )
		{
		case (int)PriceType.gold:
		default:
			// 골드
			money = (null != PlayerBaseInformationManager.Instance) ? PlayerBaseInformationManager.Instance.gold : 0;
			if ( money < Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1] ) {
				UIMessageBox.showAddGold();
				return;
			}
			break;
		case (int)PriceType.cash:
			// 캐시
			money = (null != PlayerBaseInformationManager.Instance) ? PlayerBaseInformationManager.Instance.cash : 0;
			if ( money < Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1] ) {
				UIMessageBox.showAddCash();
				return;
			}
			break;
		}
		
		if (_buyArtifactSlotIndex < 0 || _buyArtifactSlotIndex >= Constants.ARTIFACT_SLOT_COUNT) {
			return;
		}
		
		// Skips a slot already opened, e.g. by an earlier confirm; setting 0 marks it open before
		// the payment is recorded.
		if (PlayerBaseInformationManager.Instance.artifactList[_buyArtifactSlotIndex] >= 0) {
			return ;
		}
		PlayerBaseInformationManager.Instance.artifactList[_buyArtifactSlotIndex] = 0;
		
		// 패킷 만들어서 InsertRemoveItemList에 추가
		System.Collections.Generic.List<object>	list = new System.Collections.Generic.List<object>();
		// A single entry carrying the price type and amount from the table row, handed to
		// InsertRemoveItemList.
		list.Add(new int[]{(int)ItemType.etc, 0, Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 0], 0, Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1]});
		PlayerBaseInformationManager.Instance.InsertRemoveItemList(list.ToArray(), false);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gold, PlayerBaseInformationManager.Instance.gold);
		PlayerStatusManager.Instance.SaveData();
		
		// Only the artifact equipment slot at the bought index is refreshed.
		UiInventoryEquipmentSlot[] equipSlots = GameObject.FindObjectsOfType(typeof(UiInventoryEquipmentSlot)) as UiInventoryEquipmentSlot[];
		foreach (UiInventoryEquipmentSlot slot in equipSlots) {
			if (null == slot || slot.type != ItemType.artifact || slot.slot != _buyArtifactSlotIndex) {
				continue;
			}
			slot.UpdateUI();
			break;
		}
	}
}
