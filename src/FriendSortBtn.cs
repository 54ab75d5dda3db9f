/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSortBtn : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}

}
