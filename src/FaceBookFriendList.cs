/*
 * Converts a Facebook Graph friends response into a name-to-id dictionary by reading its "data"
 * array. A response without "data" yields an empty dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FaceBookFriendList : MonoBehaviour {
    
	public static Dictionary<string, string> Parsing(string text)
    {
        Debug.Log("parsing " + text);

        Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(text);
        object namedata;

        List<object> l = new List<object>();

        Dictionary<string, string> FriendList = new Dictionary<string, string>();

        if (dict.TryGetValue("data", out namedata))
        {
            l = (List<object>)dict["data"];
            if (l.Count > 0)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    Dictionary<string, object> item = (Dictionary<string, object>)l[i];

                    // A later friend with the same name overwrites the earlier id. An item without
                    // "name" or "id" throws.
                    FriendList[(string) item["name"]] = (string) item["id"];
                }
            }
        }

        return FriendList;
    }


}
