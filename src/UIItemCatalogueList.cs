/*
 * Builds the catalogue list for the chosen showType and binds it to a recycling scroll view.
 * Initialize creates one InventoryGameItem per item index and grade, then hands the count to the
 * viewer. The viewer calls onIndexChanged to load entries into reused row objects, which read
 * their data back from items by index. SortUIItem refreshes rows and scrollbars, and OnEnable
 * repeats it once initialization has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UIItemCatalogueList : MonoBehaviour {
	
	public enum ShowType
	{
		none,
		weapon,
		artifact,
	}
	public ShowType showType = ShowType.none;

	// スクロールバー
	public UIScrollBar scrollBar;

	public UIPanelOpen panelOpen;
	public UISpriteItemCatalogueOpenMarker[] markers;

	// Viewer, Recycleスクリプトを所持しているオブジェクト
	private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer;
	private UIScrollViewRecycle _uiScrollViewRecycle;

	// Gridスクリプトを所持しているオブジェクト
	private UIGrid _uiGrid;

	private bool _initializeFlag = false;

	[HideInInspector]		// 外からのいじくりを簡単にするため、個別リストの直書き
	public List<InventoryGameItem> items = new List<InventoryGameItem>();				// Itemリスト
	
	private List<int> _itemIndexList;

	private ShowType _currentShowType = ShowType.none;

	void Start() {
		this.Initialize();
	}

	public void Initialize()
	{
		// The list is rebuilt only when showType differs from the last built type.
		// _currentShowType starts at none, so with showType none the method returns at once and
		// _initializeFlag stays false.
		if (_currentShowType == showType) {
			return;
		}
		_currentShowType = showType;

		// リスト初期化
		if (items != null) {
			items.Clear();
		}

		// タグによって処理を変化
		switch(showType) {
		case ShowType.weapon:
		case ShowType.artifact:
			ItemType type = ItemType.none;
			int gradeMax = 0;
			switch(showType) {
			case ShowType.weapon:
				type = ItemType.weapon;
				// Weapons get grades 1 to 5 and artifacts grade 1 only; for example, 10 weapon
				// indexes give 50 entries, ordered by index and then by grade.
				gradeMax = 5;
				break;
			case ShowType.artifact:
				type = ItemType.artifact;
				gradeMax = 1;
				break;
			}
			// ItemのIndexリストを取得
			_itemIndexList = ItemContainer.Instance.GetItemIndexList(type);
			
			// Indexリストからアイテムリストを作成
			InventoryGameItem item;
			int maxLevel = 0;
			foreach (var index in _itemIndexList)
			{
				for (var i = 1; i <= gradeMax; i++) {
					item = new InventoryGameItem(UIInventory.Instance.GetBaseItem(index), type, 0, index, i, 1);
					// 武器の場合、強化レベル最大の経験値を取得
					if (type == ItemType.weapon) {
						// Catalogue weapons are shown at their grade's max level: exp is set to
						// the exp for that level, and stays 0 when the max level is not positive.
						maxLevel = EquipStoreContainer.Instance.getLevelupMax(type, i);
						if (maxLevel > 0) {
							item.exp = WeaponLevelupContainer.Instance.GetExp(maxLevel);
						}
					}
					items.Add(item);
				}
			}
			break;
		default:
			case ShowType.none:
			break;
		}

		// ScrollViewRecycle取得
		if (_uiScrollViewRecycle == null) {
			_uiScrollViewRecycle = this.GetComponent<UIScrollViewRecycle>();
		}

		// ScrollViewRecycleViewer取得
		if (_uiScrollViewRecycleViewer == null) {
			_uiScrollViewRecycleViewer = this.GetComponent<UIScrollViewRecycleViewer>();
		}

		// ScrollViewRecycleViewer初期化
		if (_uiScrollViewRecycleViewer != null) {
			// The viewer receives the entry count and this callback, which fills each row it
			// recycles.
			_uiScrollViewRecycleViewer.initialize(items.Count, 5, this.onIndexChanged, false);
		}

		// UIGrid取得
		if (_uiGrid == null) {
			_uiGrid = this.GetComponent<UIGrid>();
		}

		// UIGrid初期リポジション
		if (_uiGrid != null) {
			// 位置調整
			_uiGrid.Reposition();
		}

		// ソート
		SortUIItem();

		_initializeFlag = true;
	}

	// 表示内容が変化した時によばれる
	private void onIndexChanged(RecycleItem item)
	{
		// Rows past the end of items are ignored; the row's manager is set once, so its
		// UpdateInformation can read items.
		if (items == null || item.index >= items.Count) {
			return;
		}

		// Itemオブジェクトを取得
		UIItemCatalogueListItem uiItem = item.target.GetComponent<UIItemCatalogueListItem>();
		if(uiItem == null) {
			return;
		}

		// アイテムにマネージャを登録しているか
		if (uiItem.manager == null) {
			uiItem.manager = this;
		}
		
		// アイテムを置き換える
		uiItem.UpdateInformation(item.index);
	}

	// アイテムをソートする
	public void SortUIItem()
	{
		// コイツがないと終わり
		if (_uiScrollViewRecycleViewer != null) {
			_uiScrollViewRecycleViewer.ForceUpdateAllItem();
		}
		// 元々のScrollBarのイベントを削除しておかないと、タブを移動したときにイベントがずれる
		if (scrollBar != null && scrollBar.onChange != null){
			scrollBar.onChange.Clear();
		}

		if (_uiScrollViewRecycle != null) {
			_uiScrollViewRecycle.UpdateScrollbars();
		}
	}

	// 表示される直前
	private void OnEnable() {
		// Nothing is refreshed before the first Initialize that actually built a list.
		if (!_initializeFlag) {
			return;
		}
		SortUIItem();
	}
}
