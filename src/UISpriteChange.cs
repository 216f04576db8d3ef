using UnityEngine;

/// <summary>
/// Shows spriteNames[index] on its sprite (e.g. one sprite per item grade).
/// </summary>
public class UISpriteChange : MonoBehaviour {
	public UISprite target;
	public string[] spriteNames;

	private int _index = 0;

	public int index {
		get { return _index; }
		set {
			_index = value;
			if (target == null) {
				target = GetComponent<UISprite>();
			}
			if (target != null && spriteNames != null && spriteNames.Length > 0) {
				target.spriteName = spriteNames[Mathf.Clamp(value, 0, spriteNames.Length - 1)];
			}
		}
	}
}
