/// <summary>
/// Client-side failure codes for UIServerPopup, which takes codes of zero and below as the
/// client's own and positive ones as server return codes.
/// </summary>
public enum ERROR_CODE
{
	NETWORK_FAILED = -1,		// 번들 다운로드 실패 (재시도)
}
