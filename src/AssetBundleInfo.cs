using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One entry of the server's bundle list: the bundle file, the folder it belongs to, its cache
/// version and download size in bytes. A local bundle ships with the app under StreamingAssets and
/// is never downloaded.
/// </summary>
public class AssetBundleInfo
{
	#region Fields
	private ObscuredString _name;
	private ObscuredString _directory;
	private ObscuredInt _version;
	private ObscuredLong _size;
	private ObscuredBool _IsLocalBundle;
	#endregion

	#region Properties
	/// <summary>
	/// 번들 파일 이름 (예: "ui.unity3d")
	/// </summary>
	public string name
	{
		get { return _name; }
		set { _name = value; }
	}

	/// <summary>
	/// 번들 폴더
	/// </summary>
	public string directory
	{
		get { return _directory; }
		set { _directory = value; }
	}

	/// <summary>
	/// 캐시 버전
	/// </summary>
	public int version
	{
		get { return _version; }
		set { _version = value; }
	}

	/// <summary>
	/// 다운로드 크기 (byte)
	/// </summary>
	public long size
	{
		get { return _size; }
		set { _size = value; }
	}

	/// <summary>
	/// 앱에 포함된 번들 여부
	/// </summary>
	public bool IsLocalBundle
	{
		get { return _IsLocalBundle; }
		set { _IsLocalBundle = value; }
	}
	#endregion
}
