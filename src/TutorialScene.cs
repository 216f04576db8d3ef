/*
 * Walks a tutorial one step at a time: each step shows an image picked by index with a horizontal
 * offset, localized text and an "n/max" counter; moving past the last step, skipping or Escape
 * opens the scene stored as the after-tutorial scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 씬.
/// </summary>
public class TutorialScene : MonoBehaviour {
	public List<Texture2D> _descTextureList = new List<Texture2D>();

	public UITexture descTexture;
	public UILabel descriptionLabel;
	public UILabel stepLabel;

	Transform _descTextureTransform;

	TutorialElement _element;

	List<TutorialElement> _dataList = new List<TutorialElement>();

	/// <summary>
	/// Steps are 1-based; _maxStep stays 1 when the data holds no higher step.
	/// </summary>
	int _step = 1;
	int _maxStep = 1;

	private void Start() {
		_dataList = TutorialContainer.Instance.GetList();
		foreach(var element in _dataList) {
			if(element == null) {
				continue;
			}

			if(element.step > _maxStep) {
				_maxStep = element.step;
			}
		}

		if(descTexture != null) {
			_descTextureTransform = descTexture.transform;
		}

		updateUI();
	}

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (UILoading.IsShow() || UIMessageBox.CheckAndHide() || UIMessageBoxIconAmount.CheckAndHide()) {
                return;
            }

            OnSkipButtonClick();
        }
    }

	public void SlideTouch(bool moveRightFlag) {
		if(moveRightFlag) {
			OnNextButtonClick();
		}
		else {
			OnPrevButtonClick();
		}
	}

	public void OnPrevButtonClick() {
		_step--;
		// Going back stops at step 1.
		if(_step < 1) {
			_step = 1;
		}

		updateUI();
	}

	public void OnNextButtonClick() {
		_step++;

		// Moving past the last step leaves the tutorial instead of showing an empty page.
		if(_step > _maxStep) {
			OnSkipButtonClick();
			return;
		}

		updateUI();
	}

	void updateUI() {
		// The first non-null element with this step is used; when none exists the counter still
		// updates but the image and text stay cleared.
		_element = _dataList.Find(x => x != null && x.step == _step);

		if(descTexture != null) {
			descTexture.mainTexture = null;
		}

		if(descriptionLabel != null) {
			descriptionLabel.text = string.Empty;
		}

		if(stepLabel != null) {
			stepLabel.text = string.Format("{0}/{1}", _step, _maxStep);
		}

		if(_element == null) {
			return;
		}

		// An imageIndex outside the texture list leaves the image empty.
		if(descTexture != null && _descTextureList.Count > 0 && _element.imageIndex < _descTextureList.Count) {
			descTexture.mainTexture = _descTextureList[_element.imageIndex];

            descTexture.MakePixelPerfect();

            // The image moves only horizontally, by the element's offset.
            _descTextureTransform.localPosition = new Vector3(_element.imageOffsetX, 0f, 0f);
		}

		if(descriptionLabel != null) {
			descriptionLabel.text = Localization.Get(_element.descLocalTag);
		}
	}

	public void OnSkipButtonClick() {
		var afterScene = PlayerStatusManager.Instance.getValue<SceneNames>(PlayerStatusManager.PlayerStatus.afterTutorialScene);
		SceneManager.LoadScene(afterScene);
	}
}
