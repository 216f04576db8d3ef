/*
 * Static registry of asset bundles. It records known bundle refs by name and version, the assets
 * in each bundle and the reverse asset-to-bundle map, filled by AddAssetBundle and
 * AddAssetInBundle. CacheAssetBundle loads a bundle that must already be in Unity's cache into
 * usedAssetBundleDic, and getCachedAssetBundle serves bundles from there. ClearUsedAssetBundleDic
 * unloads those bundles, and ClearAssetBundleData resets all four maps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AssetBundleManager
{
	static Dictionary<string, AssetBundleRef> 	assetbundleDic;		// 캐싱에 성공한 에셋 번들 목록
	static Dictionary<string, List<AssetInfo>> 	assetInBundleDic; 	// 번들별로 어떤 에셋들이 있는지 담은 목록
	static Dictionary<string, string> 			bundleInAssetDic; 	// 어떤에셋이 어떤 번들안에 들어있는지
	/// <summary>
	/// Loaded AssetBundle objects by bundle name, filled only by CacheAssetBundle.
	/// </summary>
	static Dictionary<string, AssetBundle> 		usedAssetBundleDic;


	static AssetBundleManager()
	{
		assetbundleDic = new Dictionary<string, AssetBundleRef>();
		assetInBundleDic = new Dictionary<string, List<AssetInfo>>();
		bundleInAssetDic = new Dictionary<string, string>();

		usedAssetBundleDic = new Dictionary<string, AssetBundle>();
	}
	
	public static void ClearAssetBundleData()
	{
		assetbundleDic.Clear();
		assetInBundleDic.Clear();
		bundleInAssetDic.Clear();

		ClearUsedAssetBundleDic();
	}

	/// <summary>
	/// Returns true only when a ref with the same name, url and version is registered. A matching
	/// name with another url or version counts as not cached.
	/// </summary>
	public static bool IsCachingAssetBundle(AssetBundleRef bundleRef)
	{
		AssetBundleRef existingBundleRef;
		if (assetbundleDic.TryGetValue(bundleRef.bundleName, out existingBundleRef))
		{
			if (existingBundleRef.url == bundleRef.url && existingBundleRef.version == bundleRef.version)
			{
				return true;
			}
		}
		return false;
	}
	
	// 캐싱된 에셋 번들 등록
	public static void AddAssetBundle(AssetBundleRef bundleRef)
	{
		AssetBundleRef existingBundleRef;
		if (assetbundleDic.TryGetValue(bundleRef.bundleName, out existingBundleRef))
		{
			System.Text.StringBuilder strBulider = new System.Text.StringBuilder();
			strBulider.AppendFormat("AssetBundle re-add {0} : {1}.{2} -> {3}.{4}",
				bundleRef.bundleName, existingBundleRef.url, existingBundleRef.version, bundleRef.url, bundleRef.version);
			// Removing first lets Add replace the old ref instead of throwing on the duplicate
			// name.
			assetbundleDic.Remove(bundleRef.bundleName);
		}
		
		assetbundleDic.Add(bundleRef.bundleName, bundleRef);
	}
	
	// 모든 에셋번들 ref 목록 얻기
	public static Dictionary<string, AssetBundleRef> getAssetBundleDic()
	{
		return assetbundleDic;	
	}

	public static AssetBundleRef getAssetBundleRef(string bundleName)
	{
		AssetBundleRef ret = null;
		if (assetbundleDic.TryGetValue(bundleName, out ret))
		{
			return ret;
		}
		return null;
	}
	
	// 번들안에 있는 모든 에셋 이름 등록 (나중에 asset 이름을 주면, 어떤 번들안에 있는지 검색이 가능하도록)
	public static void AddAssetInBundle(string bundleName, List<AssetInfo> assetList)
	{
		// Dictionary.Add throws if this bundle was registered before. It also throws if an asset
		// name already belongs to another bundle, since each asset name maps to only one bundle.
		assetInBundleDic.Add(bundleName, assetList);

		if (assetList != null && assetList.Count != 0)
		{
			foreach (var asset in assetList)
			{
				bundleInAssetDic.Add(asset.name, bundleName);
			}
		}


	}

	public static List<AssetInfo> GetAssetNamesInBundle(string bundleName)
	{
		List<AssetInfo> ret = null;

		if (assetInBundleDic.TryGetValue(bundleName, out ret))
		{
			return ret;
		}

		return null;
	}
	
	#region
	// 실제로 캐싱된 에셋번들을 가져오기
	public static AssetBundle getCachedAssetBundle(string bundleName)
	{
		AssetBundle ret = null;
		
		if (usedAssetBundleDic.TryGetValue(bundleName, out ret))
		{
			return ret;
		}
		return null;	
	}

	public static void ClearUsedAssetBundleDic()
	{
		if (usedAssetBundleDic == null || usedAssetBundleDic.Count == 0)
		{
			return;
		}
		
		foreach (string key in usedAssetBundleDic.Keys)
		{
			// Unload(false) frees each bundle's data but keeps assets already loaded from it.
			usedAssetBundleDic[key].Unload(false);
		}

		usedAssetBundleDic.Clear();
	}

	public static IEnumerator CacheAssetBundle(AssetBundleRef bundleRef)
	{
		string bundleName = bundleRef.bundleName;
		string url = getPath(bundleRef.url);
		// Every bundle uses the version from CurrentBundleVersion, not bundleRef.version.
		int 	version = CurrentBundleVersion.versionCode;
		
		// Throws before loading unless the url and version are already in Unity's cache, so this
		// call never downloads. The exception is raised from inside the coroutine.
		if (Caching.IsVersionCached(url, version) == false)
		{
			throw new System.Exception("Cache Miss : url(" + url + ") version (" + version + ")");
		}
		
		using (WWW www = WWW.LoadFromCacheOrDownload( url, version))
		{
			yield return www;
			
			if (www.error != null)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(); 
				sb.AppendFormat ("{0} ({1},{2}) {3}", bundleName, url, version, www.error);
				
				throw new System.Exception (sb.ToString());
			}
			
			// Add throws if a bundle with this name is already loaded, so ClearUsedAssetBundleDic
			// must run before the same bundle is loaded again.
			usedAssetBundleDic.Add (bundleName, www.assetBundle);
		}
	}

	/// <summary>
	/// The argument is appended straight to the path, so any separator after dataPath must come
	/// from it. Platforms not listed return an empty string.
	/// </summary>
	public static string getPath(string bundleName)
	{
		switch(Application.platform)
		{
		default:
			return "";
			
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			return "file://" + Application.dataPath + bundleName;
		case RuntimePlatform.Android:
			return "jar:file://" + Application.dataPath + "!/assets/" + bundleName;
		case RuntimePlatform.IPhonePlayer:
			return "file://" + Application.dataPath + "/Raw/" + bundleName;
		}
	}
	#endregion
}
