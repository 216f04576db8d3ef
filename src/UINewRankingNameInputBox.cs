/*
 * Panel that shows a player's new ranking entry (rank, ordinal suffix, colours, background and
 * score) and lets the player enter the name stored with it. Show fills the widgets from a
 * UIRankingInfo and keeps it for the OK button, which Awake registers. On OK, a valid name is
 * written into the cached ranking data and saved as the last nickname, and the panel hides. An
 * invalid name is replaced with the last saved nickname and the panel stays open. CheckAndHide
 * runs that same confirm path.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINewRankingNameInputBox : MonoBehaviour {
	public UIPanel	panel;
	
	public UIButton	okButton;
	
	public UIInput	nameInput;

	public UISprite rankingBackgroundSprite;
	
	public UILabel rankLabel;
	public UILabel suffixLabel;

	public UILabel	scoreLabel;
	
	public UILabel	nameInputLabel;

	private UIRankingInfo _info;
	
	/// <summary>
	/// Both arrays are indexed alike: 0 to 2 for first to third place, 3 for every other rank.
	/// </summary>
	private ImageTag[] bgImgTags = new ImageTag[] {
		ImageTag.img_ranking_itemBg_1st,
		ImageTag.img_ranking_itemBg_2nd,
		ImageTag.img_ranking_itemBg_3rd,
		ImageTag.img_ranking_itemBg_other
	};
	
	private Color32[] labelColor = new Color32[] {
		new Color32(247, 169, 17, 255),
		new Color32(249, 230, 197, 255),
		new Color32(225, 160, 78, 255),
		new Color32(228, 165, 70, 255)
	};
	
	private void Awake ()
	{
		if ( null != okButton ) {
			okButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(okButtonClick)));
		}
	}
	
	public bool IsShow ()
	{
		if ( null == panel )
			return false;
		
		return NGUITools.GetActive(panel.gameObject);
	}
	
	/// <summary>
	/// The info is stored before the null check, and a null info returns leaving the panel as it
	/// was.
	/// </summary>
	public void Show ( UIRankingInfo info )
	{
		_info = info;
		if ( null == _info ) {
			return;
		}
		
		// ranking is zero-based; e.g. ranking 0 gives rank 1 and index 0, ranking 9 gives rank 10
		// and index 3, and a negative ranking also falls to index 3.
		int rank = _info.ranking + 1;
		int index = 0;
		
		if ( rank > 0 && rank < 4 ) {
			index = rank - 1;
		} else {
			index = 3;
		}
		
		if ( null != suffixLabel ) {
			suffixLabel.color = labelColor[index];
			
			// 11th to 13th (and 111th...) take "th"; otherwise the last digit decides, e.g. 21st.
			switch( rank % 100 / 10 == 1 ? 0 : rank % 10 ) {
			case 1:
				suffixLabel.text = "st";
				break;
			case 2:
				suffixLabel.text = "nd";
				break;
			case 3:
				suffixLabel.text = "rd";
				break;
			default:
				suffixLabel.text = "th";
				break;
			}
		}
		
		if ( null != rankingBackgroundSprite ) {
			CartonUnityHelper.ChangeIconImage(bgImgTags[index], rankingBackgroundSprite);
		}
		
		if ( null != rankLabel ) {
			rankLabel.color = labelColor[index];
			rankLabel.text = rank.ToString();
		}
		
		if ( null != scoreLabel ) {
			scoreLabel.text = CartonUnityHelper.SeperatedPointString(_info.score);
		}
		
		if ( null != nameInputLabel ) {
			nameInputLabel.text = _info.name;
		}
		
		// panel must be assigned, unlike the widgets null-checked above.
		NGUITools.SetActive(panel.gameObject, true);
	}
	
	private void okButtonClick ()
	{
		// The name is read from the label shown with the input, not from UIInput.value.
		string nameInput = null != nameInputLabel ? nameInputLabel.text : string.Empty;
		string prevName = PlayerStatusManager.Instance.getValue<string>(PlayerStatusManager.PlayerStatus.lastRankingNickName);
		
		// On a rejected length, both the label and the input are reset to the last saved nickname
		// and nothing is stored.
		if ( !CartonUnityHelper.IsCorrectUserNickNameLength(nameInput, true) ) {
			if ( null != nameInputLabel ) {
				nameInputLabel.text = prevName;
			}
			
			if ( null != this.nameInput ) {
				this.nameInput.value = prevName;
			}
		
			return;
		}
		
		// 닉네임 변경처리
		Dictionary<int, UIRankingInfo> infos = PlayerStatusManager.Instance.getValue<Dictionary<int, UIRankingInfo>>(PlayerStatusManager.PlayerStatus.myLastRankingInfos);
		// Both dictionaries are used without null checks, so they must already exist in
		// PlayerStatusManager. The name changes first under the current stage difficulty (easy
		// when no stage info exists) and then under key 3.
		Dictionary<int, List<UIRankingInfo>> listInfos = PlayerStatusManager.Instance.getValue<Dictionary<int, List<UIRankingInfo>>>(PlayerStatusManager.PlayerStatus.rankingInfos);
		
		List<UIRankingInfo> rankingInfos;
		UIRankingInfo info;
		
		StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
		int difficultKey = null != levelInfo ? (int)levelInfo._difficulty : (int)StageDifficulty.easy;
		
		listInfos.TryGetValue(difficultKey, out rankingInfos);
		if ( null != rankingInfos ) {
			// The entry to rename is matched by the uid of the info passed to Show.
			info = rankingInfos.Find(x => x.uid == _info.uid);
			if ( null != info ) {
				info.name = nameInput;
			}
		}
		
		infos.TryGetValue(difficultKey, out info);
		if ( null != info ) {
			info.name = nameInput;
		}

		listInfos.TryGetValue(3, out rankingInfos);
		if ( null != rankingInfos ) {
			info = rankingInfos.Find(x => x.uid == _info.uid);
			if ( null != info ) {
				info.name = nameInput;
			}
		}
		
		infos.TryGetValue(3, out info);
		if ( null != info ) {
			info.name = nameInput;
		}
		
		// The changed dictionaries are written back before the nickname, so all three values agree
		// once saved.
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.myLastRankingInfos, infos);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rankingInfos, listInfos);
		
		//저장된 닉네임 갱신
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lastRankingNickName, nameInput);
		
		hide();
	}

	/// <summary>
	/// Returns true whenever the panel was up, even if the name was rejected and the panel stays
	/// open.
	/// </summary>
	public bool CheckAndHide ()
	{
		if ( !IsShow() ) {
			return false;
		}
		
		okButtonClick();
		
		return true;
	}
	
	private void hide () {
		NGUITools.SetActive(panel.gameObject, false);
	}
}
