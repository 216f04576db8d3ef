/*
 * Letterboxes every tk2dCamera to a 3:4 width-to-height view. It runs once in Awake and again
 * after each scene load, because the object persists across scenes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIKeepAspectRatioTk2dCamera : MonoBehaviour
{
	public int width;
	public int height;

	private readonly float _defalut_aspect_ratio = 3f / 4f;

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		this.check();
	}

	void OnLevelWasLoaded()
	{
		this.check();
	}

	private void check()
	{
		this.width = Screen.width;
		this.height = Screen.height;
		
		// Taller screens: 720x1280 has ratio 0.5625, so w = floor(720 / 0.75) = 960 and viewScale
		// = 0.75. The view spans y 0.125 to 0.875 at full width.
		Rect view;

		// ビューポートの横幅・高さの決定
		int w = 0;
		// Wider screens: 1200x1200 gives w = floor(1200 * 0.75) = 900 and viewScale = 0.75. The
		// view spans x 0.125 to 0.875 at full height.
		float viewScale = 0;
		
		// 画面比の算出
		float screenAspectRatio = (float)this.width/this.height;
		
		// 理想比以下の場合
		if (screenAspectRatio <= _defalut_aspect_ratio) {
			// 高さの算出
			w = Mathf.FloorToInt(this.width/ _defalut_aspect_ratio);
			// 割合の算出
			viewScale = (float)w / this.height;
			// ビューポートRectの取得
			view = new Rect(0, (1-viewScale)/2, 1, viewScale);
		// 理想比を超えている場合
		} else {
			// 横幅を算出
			w = Mathf.FloorToInt(this.height * _defalut_aspect_ratio);
			// 割合の算出
			viewScale = (float)w /this.width;
			// ビューポートRectの取得
			view = new Rect((1 - viewScale) / 2, 0, viewScale, 1);
		}
		
		// Cameraにビューポートrectをセットする
		var objs = (tk2dCamera[])FindObjectsOfType(typeof(tk2dCamera));
		// Every tk2dCamera in the scene gets the same viewport, and a transform scale equal to the
		// viewport's width and height.
		foreach (var obj in objs) {
			
			// アスペクト比変更
			obj.CameraSettings.rect = view;
			
			// 拡大率変更
			obj.transform.localScale = new Vector3(view.width, view.height, 1);
		}
	}
}
