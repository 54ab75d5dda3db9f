/*
 * Declares one callback for implementers, given a long key and a WebResponseAPI.
 */
using UnityEngine;

public interface IWebResponseHandler
{
	void OnWebResponse(long _apiKey, WebResponseAPI api);
}
