using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kinds of asset listed in an asset bundle's asset list.
/// </summary>
public enum objectType {
	None,
	GameObject,
	Texture2D,
	AudioSource,
	AudioClip,
	Text,
	FsmTemplate,
}

/// <summary>
/// Names of assets the game asks ManagedAssetManager for.
/// </summary>
public static class ManagedAssetNames {
	public	const	string	monsterBullet	= "monsterBullet";
	public	const	string	monsterBeam		= "monsterBeam";

	/// <summary>
	/// Card image of an equipment item, e.g. index 1001 grade 3 gives "card_1001_3".
	/// </summary>
	public static string getCardImageName(int index, int grade) {
		return string.Format("card_{0}_{1}", index, grade);
	}
}

/// <summary>
/// Assets taken out of the loaded asset bundles by name; a name not loaded from a bundle is looked
/// up in Resources.
/// </summary>
public static class ManagedAssetManager {
	static	Dictionary<string, UnityEngine.Object>	_assets	= new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// Loads every asset listed for the bundle from the bundle loaded by AssetBundleManager.
	/// </summary>
	public static void assetAllLoad(string bundleName) {
		AssetBundle bundle	= AssetBundleManager.getCachedAssetBundle(bundleName);
		List<AssetInfo> assetList	= AssetBundleManager.GetAssetNamesInBundle(bundleName);
		if (bundle == null || assetList == null) {
			return;
		}

		foreach (AssetInfo info in assetList) {
			Type type	= info.getType();
			UnityEngine.Object asset	= type != null ? bundle.Load(info.name, type) : bundle.Load(info.name);
			if (asset != null) {
				_assets[info.name]	= asset;
			}
		}
	}

	public static UnityEngine.Object getAsset(string name) {
		UnityEngine.Object asset;
		if (_assets.TryGetValue(name, out asset) && asset != null) {
			return asset;
		}
		return Resources.Load(name);
	}

	/// <summary>
	/// A component type asked of a GameObject asset gives that component.
	/// </summary>
	public static UnityEngine.Object getAsset(string name, Type type) {
		UnityEngine.Object asset	= getAsset(name);
		GameObject go	= asset as GameObject;
		if (go != null && typeof(Component).IsAssignableFrom(type)) {
			return go.GetComponent(type);
		}
		return asset != null && type.IsInstanceOfType(asset) ? asset : null;
	}

	public static void CachingClear() {
		_assets.Clear();
	}
}
