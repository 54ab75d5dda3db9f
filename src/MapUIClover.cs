/*
 * Shows how many clovers can be collected in a visited friend's village and collects them on a
 * button press, recomputing the count and friend number there instead of relying on the values
 * cached by SetData.
 */
using UnityEngine;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIClover), PrefabPath ="MapUIClover")]
public class MapUIClover : MapUIBehaviour {
  public Text			txtCount;

	int uno ;
	int getClover;

	void OnDisable()
	{
		if( UserManager.IsVisitingFriendVillage == false )
		{
			Hide();
		}
	}

	public void OnButtonGetClover()
	{
		if(UserManager.IsVisitingFriendVillage == true)
		{
			uno = UserManager.OTHER_USER.uNo;
			getClover = UserManager.USER.CheckFriendClover( uno );

			// On a false result an alert shows and the method returns early, so the popup stays
			// open and the server is not told.
			if(SingletoneObject<UserManager>.Instance.IncreaseClover( getClover , false ,
				UIHelper.GetTouchMapPosToUIPos() ) == false)
			{
				UIAlert.Show( "TXT_ALARM" , "MSG_FRIEND_NOMORE_CLOVER_1" , "BTN_OK" , null, false, false);
				return;
			}

			Operation.SocialGetClover( uno );
			SingletoneObject<UserManager>.Instance.RefreshOtherUserUI();
		}

		Hide();
	}

	public override void SetData(MapObject mapObject)
	{
		base.SetData(mapObject);
		uno = UserManager.OTHER_USER.uNo;
		getClover = UserManager.USER.CheckFriendClover( uno );
		txtCount.text = getClover.ToString();

		// Lifts the popup 3 units up after the base setup.
		transform.position += new Vector3 ( 0, 3.0f, 0 );
	}
}
