using System.Collections.Generic;

/// <summary>
/// The bundle list answer (Initialize, InitApi.BundleInfo): every bundle keyed by its name.
/// </summary>
public class AssetBundlePackageInfo
{
	/// <summary>
	/// 번들 이름별 번들 정보
	/// </summary>
	public Dictionary<string, AssetBundleInfo> bundleList = new Dictionary<string, AssetBundleInfo>();
}
