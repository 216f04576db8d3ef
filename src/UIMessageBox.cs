/*
 * Modal message boxes built on NGUI. Callers use static methods that reach one scene instance per
 * class, and each box shows a text with either an OK button or OK and Cancel buttons, each tied to
 * an optional callback. The plain box queues requests in informations and shows only the head
 * entry while its panel is hidden. A button press hides the panel, drops the head, runs that
 * button's callback and then shows the next queued entry. ShowMessageBox with explicit arguments
 * does the layout for every class: it picks the active buttons, sizes the button group, fills the
 * labels, stores the callbacks and activates the panel. The icon-amount and image subclasses skip
 * the queue, fill their extra widgets and then reuse that layout.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One queued request for the plain box, holding everything the layout method needs to show it
/// later.
/// </summary>
public class UIMessageBoxInformation {
	public UIMessageBox.showType	type;
	
	public string					message;
	public string					okButton;
	public string					cancelButton;
	
	public UIMessageBox.buttonClick	okButtonClick;
	public UIMessageBox.buttonClick	cancelButtonClick;
	
	public UIMessageBoxInformation (UIMessageBox.showType type, string message, string okButton, string cancelButton, UIMessageBox.buttonClick okButtonClick, UIMessageBox.buttonClick cancelButtonClick)
	{
		this.type = type;
		
		this.message = message;
		this.okButton = okButton;
		this.cancelButton = cancelButton;
		
		this.okButtonClick = okButtonClick;
		this.cancelButtonClick = cancelButtonClick;
	}
}

/// <summary>
/// The type and the two callback fields describe only the box shown last, while informations holds
/// the requests still waiting, with the head being the one on screen.
/// </summary>
public class UIMessageBox : MonoBehaviour {
	/// <summary>
	/// none keeps whatever type was set before, and any value other than okCancel is laid out as a
	/// single OK button.
	/// </summary>
	public enum showType {
		none = 0,
		
		ok,
		okCancel
	}
	
	public delegate void buttonClick ();
	
	public UIPanel messageBoxPanel;
	
	public UILabel messageLabel;
	
	public UILabel okButtonLabel;
	public UILabel cancelButtonLabel;
	
	public UIGroupAutoResizing	buttonGroup;
	
	public UISprite				okButtonSprite;
	public UISprite				cancelButtonSprite;
	
	/// <summary>
	/// Widths handed to the button group as its area width, chosen by the number of buttons shown.
	/// </summary>
	public int okTypeWidth		= 180;
	public int okCancelTypeWidth	= 360;
	
	public buttonClick okButtonClick;
	public buttonClick cancelButtonClick;
	
	public showType type;
	
	/// <summary>
	/// An entry is removed only when a button on the box is pressed or CheckAndHide dismisses it,
	/// so the head stays in the list while shown.
	/// </summary>
	public List<UIMessageBoxInformation>	informations = new List<UIMessageBoxInformation>();

	private static UIMessageBox		instance;
	
	private void Awake ()
	{
		// Only one box is addressed through the static accessors; the last plain box to wake wins.
		// The subclass boxes have their own Awake, so they never take this one's place.
		instance = this;
	}
	
	private void OnDestroy ()
	{
		instance = null;
	}
	
	/// <summary>
	/// Returns false when no plain box exists in the scene.
	/// </summary>
	public static bool IsShow ()
	{
		if ( null == instance )
			return false;
		
		return instance.checkShow();
	}
	
	/// <summary>
	/// Queues the request and shows it at once only if no box is up; otherwise it waits. The cancel
	/// text is empty and the cancel callback null. With no instance the request is dropped and
	/// okButtonClick never runs.
	/// </summary>
	public static void showOk ( string message, string okButton, buttonClick okButtonClick = null )
	{
		if ( null == instance )
			return;
		
		instance.informations.Add( new UIMessageBoxInformation(showType.ok, message, okButton, string.Empty, okButtonClick, null) );
		instance.ShowMessageBox();
	}
	
	public static void showOkCanel ( string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick = null )
	{
		if ( null == instance )
			return;
		
		instance.informations.Add( new UIMessageBoxInformation(showType.okCancel, message, okButton, cancelButton, okButtonClick, cancelButtonClick) );
		instance.ShowMessageBox();
	}
	
	/// <summary>
	/// The panel's active state is the only notion of being visible that IsShow and the queue use.
	/// </summary>
	public bool checkShow ()
	{
		if ( null == messageBoxPanel )
			return false;
		
		return NGUITools.GetActive(messageBoxPanel.gameObject);
	}
	
	/// <summary>
	/// Example: two showOk calls in a row put two entries in the list. The first call shows entry
	/// 0. The second finds the panel active and leaves entry 1 waiting until a button press removes
	/// entry 0 and calls this again.
	/// </summary>
	public void ShowMessageBox ()
	{
		if ( informations.Count > 0 && !checkShow() )
			ShowMessageBox(informations[0].message, informations[0].okButton, informations[0].cancelButton, informations[0].okButtonClick, informations[0].cancelButtonClick, informations[0].type);
	}
	
	/// <summary>
	/// Passing showType.none leaves this.type as the caller set it, which is how the subclasses
	/// choose the layout before calling in.
	/// </summary>
	public void ShowMessageBox ( string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, showType type = showType.none )
	{
		int boxWidth = 0;
		
		if ( type != showType.none ) {
			this.type = type;
		}
		
		// Any type other than okCancel falls to the default, hiding the cancel button.
		switch (this.type) {
		case showType.ok:
		default:
			NGUITools.SetActive(okButtonSprite.gameObject, true);
			NGUITools.SetActive(cancelButtonSprite.gameObject, false);
			
			boxWidth = okTypeWidth;
			break;
		case showType.okCancel:
			NGUITools.SetActive(okButtonSprite.gameObject, true);
			NGUITools.SetActive(cancelButtonSprite.gameObject, true);
			
			boxWidth = okCancelTypeWidth;
			break;
		}
		
		// Targets are rebuilt from the sprites now active, so a hidden cancel button takes no
		// slot; e.g. okCancel gives two targets, horizonalCount 2 and areaWidth 360, while ok
		// gives one target and 180.
		if ( null != buttonGroup ) {
			buttonGroup.targets.Clear();
			
			if ( null != okButtonSprite && okButtonSprite.gameObject.activeSelf ) {
				buttonGroup.targets.Add(okButtonSprite);
			}
			
			if ( null != cancelButtonSprite && cancelButtonSprite.gameObject.activeSelf ) {
				buttonGroup.targets.Add(cancelButtonSprite);
			}
			
			buttonGroup.horizonalCount = buttonGroup.targets.Count;
			buttonGroup.areaWidth = boxWidth;
			
			buttonGroup.Apply();
		}
		
		if ( null != messageLabel ) {
			messageLabel.text = message;
		}
		
		if ( null != okButtonLabel ) {
			okButtonLabel.text = okButton;
		}

		if ( null != cancelButtonLabel ) {
			cancelButtonLabel.text = cancelButton;
		}
		
		// These overwrite the callbacks of any box already shown, so the buttons always run the
		// callbacks passed in last.
		this.okButtonClick = okButtonClick;
		this.cancelButtonClick = cancelButtonClick;
		
		// messageBoxPanel must be assigned here, unlike the widgets null-checked above.
		NGUITools.SetActive(messageBoxPanel.gameObject, true);
	}
	
	/// <summary>
	/// The panel is hidden and the handled entry dropped before the callback, so a callback that
	/// opens another box shows it at once; otherwise the next queued one is shown.
	/// </summary>
	public void onOkButtonClick ()
	{
		hide();
		
		if ( informations.Count > 0 )
			informations.RemoveAt(0);
		
		if ( null != okButtonClick ) {
			okButtonClick();
		}
		
		ShowMessageBox();
	}
	
	/// <summary>
	/// Mirrors onOkButtonClick but runs the cancel callback.
	/// </summary>
	public void onCancelButtonClick ()
	{
		hide();

		if ( informations.Count > 0 )
			informations.RemoveAt(0);

		if ( null != cancelButtonClick ) {
			cancelButtonClick();
		}
		
		ShowMessageBox();
	}

	/// <summary>
	/// These static methods match buttonClick, so they can be passed straight in as box callbacks.
	/// </summary>
	public static void networkErrorRetry ()
	{
		NetworkModule.NetworkManager.Instance.retrySendData();
	}
	
	public static void networkErrorExit ()
	{
		// Time scale is restored before the scene load so a paused game does not carry a zero time
		// scale into the loaded scene.
		Time.timeScale = 1;
		
		SceneManager.LoadScene(SceneNames.CARTONScene);
	}
	
	/// <summary>
	/// Opens an external page and then quits the application.
	/// </summary>
	public static void networkDisconnectMaintenance ()
	{
		Application.OpenURL("https://mobile.twitter.com/example_studio");
		Application.Quit();
	}
	
	public static void networkDisconnectClientUpdate ()
	{
		Application.OpenURL("market://details?id=com.example.app");
		Application.Quit();
	}
	
	/// <summary>
	/// The OK callback looks up the lobby at click time; outside a lobby scene, or when its
	/// add-cash opener is unset, pressing OK only closes the box.
	/// </summary>
	public static void showAddCash ()
	{
		showOkCanel(Localization.Get(LocalizationTag.SERVER_MESSAGE_20004), Localization.Get(LocalizationTag.UI_MENU_YES), Localization.Get(LocalizationTag.UI_MENU_CANCEL), new buttonClick(() => {
			LobbyScene obj = GameObject.FindObjectOfType<LobbyScene>();
			if ( null != obj && null != obj.panelOpenAddCash ) {
				obj.panelOpenAddCash.OnClick();
			}
		}), null);
	}
	
	public static void showAddGold ()
	{
		showOkCanel(Localization.Get(LocalizationTag.SERVER_MESSAGE_20000), Localization.Get(LocalizationTag.UI_MENU_YES), Localization.Get(LocalizationTag.UI_MENU_CANCEL), new buttonClick(() => {
			LobbyScene obj = GameObject.FindObjectOfType<LobbyScene>();
			if ( null != obj && null != obj.panelOpenAddGold ) {
				obj.panelOpenAddGold.OnClick();
			}
		}), null);
	}
	
	public static void showAddInvenSlot ()
	{
		// Single OK button with no callback, so pressing it just closes the box.
		showOk(Localization.Get(LocalizationTag.UI_MESSAGE_NOTENOUGHINVENTORY), Localization.Get(LocalizationTag.UI_MENU_OK), null);
	}
	
	/// <summary>
	/// Returns true when a visible box was dismissed. An ok-type box runs its OK callback and an
	/// okCancel box its Cancel callback; either way the head entry is dropped and the next queued
	/// one may appear.
	/// </summary>
	public static bool CheckAndHide ()
	{
		if ( null == instance ) {
			return false;
		}
		
		if ( !IsShow() ) {
			return false;
		}
		
		switch ( instance.type ) {
		case showType.ok:
		default:
			instance.onOkButtonClick();
			break;
			
		case showType.okCancel:
			instance.onCancelButtonClick();
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Only hides the panel; callers remove the queue entry themselves.
	/// </summary>
	private void hide ()
	{
		NGUITools.SetActive(messageBoxPanel.gameObject, false);
	}
}

public class UIMessageBoxAmountInformation {
	public string	symbol;
	public int			amount;
	
	public UIMessageBoxAmountInformation () {}
}

/// <summary>
/// Box with a price icon and amount. Its requests are not queued, so a new call replaces whatever
/// this box shows.
/// </summary>
public class UIMessageBoxIconAmount : UIMessageBox {
	public UISprite priceTypeSprite;
	public UILabel	priceLabel;

	private static UIMessageBoxIconAmount instance;
	
	private void Awake ()
	{
		// Takes the first UIMessageBoxIconAmount found in the scene rather than this, so with
		// several such boxes the static calls reach whichever one FindObjectOfType returns.
		instance = GameObject.FindObjectOfType(typeof(UIMessageBoxIconAmount)) as UIMessageBoxIconAmount;
	}
	
	private void OnDestroy ()
	{
		instance = null;
	}
	
	public static new bool IsShow ()
	{
		if ( null == instance )
			return false;
		
		return instance.checkShow();
	}

	/// <summary>
	/// The type is set first because the layout call passes showType.none and keeps it.
	/// </summary>
	public static void showOk ( string message, string okButton, buttonClick okButtonClick, PriceType priceType, int price )
	{
		if ( null == instance )
			return;

		instance.type = UIMessageBox.showType.ok;
		instance.ShowMessageBox(message, okButton, string.Empty, okButtonClick, null, priceType, price.ToString());
	}

	public static void showOkCanel ( string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, PriceType priceType, int price )
	{
		if ( null == instance )
			return;

		instance.type = UIMessageBox.showType.okCancel;
		instance.ShowMessageBox(message, okButton, cancelButton, okButtonClick, cancelButtonClick, priceType, price.ToString());
	}

	/// <summary>
	/// Takes the price as text, so a krw price is shown as given; for any other type the text must
	/// parse as an int in setAmountUI.
	/// </summary>
	public static void showOkCanel ( string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, PriceType priceType, string price )
	{
		if ( null == instance )
			return;

		instance.type = UIMessageBox.showType.okCancel;
		instance.ShowMessageBox(message, okButton, cancelButton, okButtonClick, cancelButtonClick, priceType, price);
	}
	
	public void ShowMessageBox ( string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, PriceType priceType, string price )
	{
		setAmountUI(priceType, price);
		
		ShowMessageBox(message, okButton, cancelButton, okButtonClick, cancelButtonClick, showType.none);
	}
	
	/// <summary>
	/// krw shows no icon and the raw price text. gold shows the gold icon. cash and any other type
	/// show the cash icon. Every non-krw price is parsed and passed through SeperatedPointString.
	/// </summary>
	private void setAmountUI ( PriceType priceType, string price )
	{
		if ( null != priceTypeSprite ) {
			ImageTag priceTypeImgTag = ImageTag.CASH;
			
			switch ( priceType ) {
			case PriceType.gold:
				priceTypeImgTag = ImageTag.GOLD;
				break;
				
			case PriceType.krw:
				priceTypeImgTag = ImageTag.none;
				break;
				
			case PriceType.cash:
			default:
				priceTypeImgTag = ImageTag.CASH;
				break;
			}
			
			CartonUnityHelper.ChangeIconImage(priceTypeImgTag, priceTypeSprite);
		}
		
		if ( null != priceLabel ) {
			priceLabel.text = priceType == PriceType.krw ? price : CartonUnityHelper.SeperatedPointString(int.Parse(price));
		}
	}
	
	/// <summary>
	/// Acts only when this subclass's own box is showing; the plain box is left alone.
	/// </summary>
	public static new bool CheckAndHide ()
	{
		if ( null == instance ) {
			return false;
		}
		
		if ( !IsShow() ) {
			return false;
		}
		
		switch ( instance.type ) {
		case showType.ok:
		default:
			instance.onOkButtonClick();
			break;
			
		case showType.okCancel:
			instance.onCancelButtonClick();
			break;
		}
		
		return true;
	}
}

/// <summary>
/// Shows a texture in place of the message text, and the message label is set to empty.
/// </summary>
public class UIMessageBoxImage : UIMessageBox {
	public UITexture		messageTex;
	
	private static UIMessageBoxImage instance;
	
	private void Awake ()
	{
		instance = GameObject.FindObjectOfType<UIMessageBoxImage>();
	}
	
	private void OnDestroy ()
	{
		instance = null;
	}
	
	public static new bool IsShow ()
	{
		if ( null == instance )
			return false;
		
		return instance.checkShow();
	}
	
	public static void showOk ( Texture2D tex2d, string okButton, buttonClick okButtonClick )
	{
		if ( null == instance )
			return;
		
		instance.type = UIMessageBox.showType.ok;
		instance.ShowMessageBox(tex2d, okButton, string.Empty, okButtonClick, null);
	}
	
	public static void showOkCanel ( Texture2D tex2d, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick = null )
	{
		if ( null == instance )
			return;
		
		instance.type = UIMessageBox.showType.okCancel;
		instance.ShowMessageBox(tex2d, okButton, cancelButton, okButtonClick, cancelButtonClick);
	}
	
	public void ShowMessageBox ( Texture2D tex2d, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick )
	{
		if ( null != messageTex ) {
			messageTex.mainTexture = tex2d;
			// Resizes the widget to the texture's own pixel size.
			messageTex.MakePixelPerfect();
		}
		
		ShowMessageBox(string.Empty, okButton, cancelButton, okButtonClick, cancelButtonClick, showType.none);
	}
	
	public static new bool CheckAndHide ()
	{
		if ( null == instance ) {
			return false;
		}
		
		if ( !IsShow() ) {
			return false;
		}
		
		switch ( instance.type ) {
		case showType.ok:
		default:
			instance.onOkButtonClick();
			break;
			
		case showType.okCancel:
			instance.onCancelButtonClick();
			break;
		}
		
		return true;
	}
}
