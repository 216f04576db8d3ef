/// <summary>
/// Version of the app bundle, shown as "Ver. version.versionCode"; versionCode is also the asset
/// bundle cache version.
/// </summary>
public static class CurrentBundleVersion {
	public	const	string	version		= "1";
	public	const	int		versionCode	= 0;
}
