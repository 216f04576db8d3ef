/*
 * Shows a tooltip for an inventory item near the mouse. The static ShowText and HideText calls go
 * to the single instance found at Awake, which fills the name and description labels, the icon
 * created from the prefab, and a background sized to its content. When the helper reports no text,
 * the labels are cleared and the background hidden. Otherwise the tooltip moves to the mouse's
 * world position, pulled back so the background stays inside the camera's top and right edges.
 */
using System.Text;
using UnityEngine;

public class UiInventoryTooltip: MonoBehaviour {
	protected	static UiInventoryTooltip	mInstance;

	// Information.
	protected	Transform					mTrans;
	protected	Vector3						mPos;

	public	GameObject	equipmentIconPrefab;		// Item icon's prefab.
	public	GameObject	equipmentIconParent;		// Item icon's parent.
	public	UILabel		itemNameLabel;				// Label that shows item name.
	public	UILabel		itemDescriptionLabel;		// Label that shows item's description.
	public	UISprite	backgroundSprite;			// Info background.

	private	UIEquipmentIcon			uiCommonIcon;		// uiCommonIcon control object.

	void	Awake() {
		GameObject	go	= NGUITools.AddChild(equipmentIconParent, equipmentIconPrefab);
		uiCommonIcon	= go.GetComponent<UIEquipmentIcon>();

		if (mInstance ==	null) {
			// Keeps the first instance found in the scene. OnDestroy clears this shared reference,
			// after which ShowText and HideText do nothing.
			mInstance	= FindObjectOfType (typeof (UiInventoryTooltip)) as UiInventoryTooltip;
		}
	}

	void OnDestroy() {
		mInstance	= null;
	}

	// Use this for initialization
	protected virtual void Start () {
		mTrans				= transform;
		mPos				= mTrans.localPosition;

		// Starts in the empty state by passing a null item through ShowText, so this relies on
		// mInstance already being set.
		setHideText();
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	}

	protected	virtual	void	SetText(InventoryGameItem item) {
		// Check tooltip informations.
		string	itemNameStr;
		string	itemDescriptionStr;
		string	itemDamageStr;
		if (CartonUnityHelper.GetItemTooltipString(item, out itemNameStr, out itemDescriptionStr, out itemDamageStr) ==	false) {
			if (itemNameLabel !=	null) {
				itemNameLabel.text				= string.Empty;
			}
			if (itemDescriptionLabel !=	null) {
				itemDescriptionLabel.text		= string.Empty;
			}
			setTooltipIcon (null);
			setTooltipBackground (null);
			return;
		}

		StringBuilder	sb	= new StringBuilder ();
		// The attack line comes first only when damage text exists: the localized attack word, a
		// space, the damage, then a line break before the description.
		if (string.IsNullOrEmpty (itemDamageStr) ==	false) {
			sb.Append (Localization.Get(LocalizationTag.UI_DESCRIPTION_ATK));
			sb.Append (" ");
			sb.Append (itemDamageStr);
			sb.AppendLine ();
		}
		sb.Append (itemDescriptionStr);

		// Set texts.
		if (itemNameLabel !=	null) {
			itemNameLabel.text				= itemNameStr;
		}
		if (itemDescriptionLabel !=	null) {
			itemDescriptionLabel.text		= sb.ToString ();
		}

		setTooltipIcon (item);
		setTooltipBackground(item);
	}

	private	void	setTooltipIcon(InventoryGameItem item) {
		UIAtlas	iconAtlas	= null;
		string	spriteName	= string.Empty;
		int		itemGrade	= 0;
		string	leftText	= string.Empty;
		string rightText	= string.Empty;
		// The helper fills in the atlas, sprite, grade and corner texts through the ref arguments,
		// which start out empty or zero.
		CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref iconAtlas, ref spriteName, ref itemGrade, ref leftText, ref rightText, false);

		if (uiCommonIcon != null) {
			uiCommonIcon.UpdateIcon(iconAtlas, spriteName, itemGrade, leftText, rightText);
		}
	}

	private	void	setTooltipBackground(InventoryGameItem item) {
		if (item ==	null) {
			if (backgroundSprite != null) NGUITools.SetActive(backgroundSprite.gameObject, false);
			return;
		}

		if (backgroundSprite != null) {
			NGUITools.SetActive(backgroundSprite.gameObject, true);

			backgroundSprite.transform.localPosition	= new Vector3(0f, 0f, 0f);

			int	iconHeight	= 0;
			int	labelHeight	= 0;
			int	tooltipWidth	= 400;

			// Set height by icon & margin.
			iconHeight	+= 78;
			iconHeight	+= 12;

			// Set height by description label.
			if (itemNameLabel != null) {
				labelHeight	+= itemNameLabel.height;
			}
			if (itemDescriptionLabel != null) {
				labelHeight	+= itemDescriptionLabel.height;
			}

			// Set height by longer one between item's & label's.
			backgroundSprite.width	= tooltipWidth;
			// The icon column is 78 plus a 12 margin, 90 in all. Labels 40 and 70 high give 110,
			// which wins over 90.
			backgroundSprite.height	= iconHeight >= labelHeight ? iconHeight : labelHeight;

			// Set size by border.
			backgroundSprite.width	+= Mathf.RoundToInt(backgroundSprite.border.x);
			// Borders are added on both sides, so a width of 400 with 10-pixel left and right
			// borders becomes 420.
			backgroundSprite.width	+= Mathf.RoundToInt(backgroundSprite.border.z);
			backgroundSprite.height	+= Mathf.RoundToInt(backgroundSprite.border.w);
			backgroundSprite.height	+= Mathf.RoundToInt(backgroundSprite.border.y);

			// Set position.
			backgroundSprite.transform.localPosition	= new Vector3(-backgroundSprite.border.x, backgroundSprite.border.w, 0f);
		}

		// Subtracting the camera's local position turns the mouse world point into an offset from
		// the camera.
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePos -= Camera.main.transform.localPosition;

		if (backgroundSprite != null) {
			Vector3 topRightPos = Camera.main.ViewportToWorldPoint(Vector3.one);
			topRightPos -= Camera.main.transform.localPosition;

			// Clamps the position so the background's right edge stays left of the viewport's
			// top-right corner.
			if (mousePos.x > topRightPos.x - backgroundSprite.width) {
				mousePos.x	= topRightPos.x - backgroundSprite.width;
			}
			// The point is clamped to equipmentHeight below the top and then raised by that
			// amount, so y never exceeds the top. With a top of 300 and a background 110 high,
			// equipmentHeight is 188, and a mouse y of 250 becomes 112 and then 300.
			int	equipmentHeight	= backgroundSprite.height + 78;
			if (mousePos.y > topRightPos.y - equipmentHeight) {
				mousePos.y	= topRightPos.y - equipmentHeight; 
			}
			mousePos.y	+= equipmentHeight;
		}

		mousePos.z = 0.0f;
		transform.localPosition	= mousePos;
	}

	protected	virtual	void	setHideText() {
		ShowText(null);
	}

	// Static methods.
	public static void ShowText(InventoryGameItem item) {
		if (mInstance != null) {
			mInstance.SetText(item);
		}
	}

	public static void HideText() {
		if (mInstance != null) {
			mInstance.setHideText();
		}
	}
}
