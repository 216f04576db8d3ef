/*
 * Holds fixed path and folder strings for asset bundle handling, a two-way mapping between Unity
 * types and objectType values, and serializable records for bundles, assets and object-to-shader
 * pairs. AssetBundleDefine.getType turns a Type into an objectType and AssetInfo.getType turns the
 * stored value back, so both must list the same six cases to round-trip.
 */
using System;
using UnityEngine;

public static class AssetBundleDefine
{
    public static readonly string savePath = "StreamingAssets";
    public static readonly string ManagedNames = "ManagedNames";
    public static readonly string versionControlPath = @"AssetDatas/VersionControl";
    public static readonly string appVersionPath = @"AssetDatas/AppVersion";

    public static readonly string AssetBundleResourceFile = "patch_list";
    public static readonly string managedFolder = "Managed";
    public static readonly string nonManagedFolder = "NonManaged";
    /// <summary>
    /// Unlike the other folder names this one carries a leading backslash, so appending it to a
    /// path also supplies the separator.
    /// </summary>
    public static readonly string cachingFolder = @"\Cache";

    /// <summary>
    /// Matches by exact type equality, so a subclass of a listed type falls through to
    /// objectType.None.
    /// </summary>
    public static objectType getType(Type _type)
    {
        if (_type == typeof(GameObject))
        {
            return objectType.GameObject;
        }
        else if (_type == typeof(Texture2D))
        {
            return objectType.Texture2D;
        }
        else if (_type == typeof(AudioSource))
        {
            return objectType.AudioSource;
        }
        else if (_type == typeof(AudioClip))
        {
            return objectType.AudioClip;
        }
        else if (_type == typeof(TextAsset))
        {
            return objectType.Text;
        }
        else if (_type == typeof(FsmTemplate))
        {
            return objectType.FsmTemplate;
        }
        return objectType.None;
    }
}

/// <summary>
/// Public fields plus the attribute let serializers read and write every field directly.
/// </summary>
[SerializableAttribute]
public class AssetBundleRef
{
    public string bundleName;
    public int version;
    public string url;
    public uint crcNum;

    public AssetBundleRef(string strName, int intVersionIn, string strUrlIn, uint crcNum)
    {
        this.bundleName = strName;
        this.version = intVersionIn;
        this.url = strUrlIn;
        this.crcNum = crcNum;
    }

    /// <summary>
    /// Leaves the fields at their defaults: null strings and zero version and crcNum.
    /// </summary>
    public AssetBundleRef()
    {
    }
}

[SerializableAttribute]
public class AssetInfo
{
    public string name;
    public string url;
    public objectType type;
    public bool cacheState;
    public bool needShaders;

    public AssetInfo()
    {
    }

    /// <summary>
    /// Returns null for objectType.None or any unlisted value, so callers must check the result
    /// before using it as a Type.
    /// </summary>
    public Type getType()
    {
        if (this.type == objectType.GameObject)
        {
            return typeof(GameObject);
        }
        else if (this.type == objectType.Texture2D)
        {
            return typeof(Texture2D);
        }
        else if (this.type == objectType.AudioSource)
        {
            return typeof(AudioSource);
        }
        else if (this.type == objectType.AudioClip)
        {
            return typeof(AudioClip);
        }
        else if (this.type == objectType.Text)
        {
            return typeof(TextAsset);
        }
        else if (this.type == objectType.FsmTemplate)
        {
            return typeof(FsmTemplate);
        }
        return null;
    }
}

[SerializableAttribute]
public class AssetShader
{
    public string objectName;
    public string shaderName;

    /// <summary>
    /// Uses empty strings rather than null, so a default instance's names can be compared without
    /// null checks.
    /// </summary>
    public AssetShader()
    {
        this.objectName = string.Empty;
        this.shaderName = string.Empty;
    }

    public AssetShader(string _objectName, string _shaderName)
    {
        this.objectName = _objectName;
        this.shaderName = _shaderName;
    }
}
