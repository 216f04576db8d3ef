using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the lobby's panel flow: the state of the panel opened last, and the panels opened before
/// it, so back returns to the previous one.
/// </summary>
public static class UIPanelOpenManager {
	public enum panelOpenState {
		none,
		lobby,
		reward,
		management,
		equipmentItemMenu,
		weaponLevelup,
		weaponCompound,
		selling,
		shop,
		option,
		gameReady,
		itemCatalogue,
	}

	private static panelOpenState _state = panelOpenState.none;
	private static UIPanelOpen _current = null;
	private static List<UIPanelOpen> _history = new List<UIPanelOpen>();
	private static List<UIPanelOpen> _known = new List<UIPanelOpen>();

	public static panelOpenState getPanelOpenState() {
		return _state;
	}

	/// <summary>
	/// Called by UIPanelOpen.OnClick: hides what the current panel shows (unless the new one is a
	/// popup over it), records the current one for back, and shows the new one.
	/// </summary>
	public static void open(UIPanelOpen target, bool back) {
		register(target);
		_history.RemoveAll(x => x == null);
		if (target.doClose) {
			target.setPanelsActive(false);
			return;
		}
		// Same state: an extra part of the screen already shown, no step in the flow.
		if (!back && _current != null && _current != target && target.NextPanelOpenState == _state) {
			target.setPanelsActive(true);
			return;
		}
		// A popup left for a full panel is closed and not kept for back.
		if (!back && _current != null && _current != target && _current.popup && !target.popup) {
			_current.setPanelsActive(false);
			_current = null;
			if (_history.Count > 0) {
				_current = _history[_history.Count - 1];
				_history.RemoveAt(_history.Count - 1);
			}
		}
		if (_current != null && _current != target) {
			if (back || !target.popup) {
				_current.setPanelsActive(false);
			}
			if (!back) {
				_history.Add(_current);
			}
		}
		if (target.NextPanelOpenState == panelOpenState.lobby) {
			_history.Clear();
		}
		_current = target;
		_state = target.NextPanelOpenState;
		target.setPanelsActive(true);
	}

	/// <summary>
	/// Back goes to the current panel's backTo when it has one, else to the panel opened before it.
	/// </summary>
	public static void moveBack() {
		if (_current == null) {
			return;
		}
		_history.RemoveAll(x => x == null);
		UIPanelOpen target = _current.backTo;
		if (target == null && _history.Count > 0) {
			target = _history[_history.Count - 1];
		}
		if (target == null) {
			return;
		}
		int i = _history.LastIndexOf(target);
		if (i >= 0) {
			_history.RemoveRange(i, _history.Count - i);
		}
		open(target, true);
	}

	/// <summary>
	/// The step after a reply (e.g. "save_user"): opens the current panel's nextTo, if it has one.
	/// </summary>
	public static void moveNext(string packetName) {
		if (_current != null && _current.nextTo != null) {
			_current.nextTo.OnClick();
		}
	}

	public static void CloseAllPanel() {
		foreach (UIPanelOpen panel in _known) {
			if (panel != null) {
				panel.setPanelsActive(false);
			}
		}
		_current = null;
		_history.Clear();
		_state = panelOpenState.none;
	}

	/// <summary>
	/// Leaves shown only what the current panel and the panels of the same state show.
	/// </summary>
	public static void CheckPanelOpenGroup() {
		foreach (UIPanelOpen panel in _known) {
			if (panel != null && panel != _current && panel.NextPanelOpenState != _state) {
				panel.setPanelsActive(false);
			}
		}
		if (_current != null) {
			_current.setPanelsActive(true);
		}
	}

	public static void register(UIPanelOpen panel) {
		_known.RemoveAll(x => x == null);
		if (!_known.Contains(panel)) {
			_known.Add(panel);
		}
	}
}
