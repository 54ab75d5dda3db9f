using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 친구 UI Element
/// One user row of the friend management screen (and the helper shown by "who helped me"). The row
/// shows the user's level, nickname, fame and dragon collection rate, and the buttons of the tab it
/// is shown on: a friend can be visited, sent a gift or removed; a found user can be asked to be a
/// friend; a received request can be accepted or refused; a sent request can be taken back. The
/// invite row (type -1) leads to the account screen, where a Facebook account brings its friends.
/// </summary>
public class UIFriend : MonoBehaviour, IReuseableScrollerElement
{
	#region Const
	/// <summary>
	/// FriendInfo.type of the invite row.
	/// </summary>
	private const int TYPE_INVITE = -1;

	/// <summary>
	/// Gift state of a friend who can be sent a gift today (0 sent, 2 the day's gifts used up).
	/// </summary>
	private const int GIFT_SENDABLE = 1;

	/// <summary>
	/// Kinds of removal sent with Operation.SocialDeleteFriend.
	/// </summary>
	private const int DELETE_FRIEND = 1;		// 친구 삭제
	private const int DELETE_REFUSE = 2;		// 받은 신청 거절
	private const int DELETE_CANCEL = 3;		// 보낸 신청 취소
	#endregion

	#region inspector
	[Header("[Profile]")]
	public GameObject	goProfile;			// 유저 정보 (초대 행에서는 숨김)
	public Text			txtNick;
	public Text			txtLevel;
	public Text			txtReputation;		// 명성
	public Text			txtSkinRate;		// 드래곤 도감 달성률
	public GameObject	goHelper;			// 도우미 표시
	public GameObject	goSocial;			// 소셜 연동 친구 표시
	public GameObject	goClover;			// 받을 수 있는 클로버
	public Text			txtClover;

	[Header("[Buttons]")]
	public UIButton		btnVisit;			// 마을 방문
	public UIButton		btnGift;			// 선물 보내기
	public UIButton		btnDelete;			// 친구 삭제
	public UIButton		btnRequest;			// 친구 신청
	public UIButton		btnAccept;			// 신청 수락
	public UIButton		btnRefuse;			// 신청 거절
	public UIButton		btnCancel;			// 보낸 신청 취소

	[Header("[Invite]")]
	public GameObject	goInvite;			// 페이스북 연동 행
	#endregion

	#region Variable
	private FriendInfo m_Info;
	#endregion

	#region Properties
	public FriendInfo FriendInfo
	{
		get { return m_Info; }
	}
	#endregion

	#region interface method
	public void OnSetting(object obj)
	{
		m_Info = (FriendInfo)obj;

		bool bInvite = null == m_Info || m_Info.type == TYPE_INVITE;
		UIHelper.SetActive(goInvite, bInvite);
		UIHelper.SetActive(goProfile, !bInvite);

		EUIFriendManagementTab eTab = bInvite ? EUIFriendManagementTab.FRIENDS : (EUIFriendManagementTab)m_Info.tab;
		bool bFriendTab = !bInvite && eTab == EUIFriendManagementTab.FRIENDS;

		UIHelper.SetActive(btnVisit, !bInvite && (eTab == EUIFriendManagementTab.FRIENDS || eTab == EUIFriendManagementTab.HELP_FRIEND));
		UIHelper.SetActive(btnGift, bFriendTab);
		UIHelper.SetActive(btnDelete, bFriendTab);
		UIHelper.SetActive(btnRequest, !bInvite && eTab == EUIFriendManagementTab.SEARCH_FRIEND);
		UIHelper.SetActive(btnAccept, !bInvite && eTab == EUIFriendManagementTab.ACCEPT_FRIEND);
		UIHelper.SetActive(btnRefuse, !bInvite && eTab == EUIFriendManagementTab.ACCEPT_FRIEND);
		UIHelper.SetActive(btnCancel, !bInvite && eTab == EUIFriendManagementTab.REQUEST_FRIEND);

		if (bInvite)
			return;

		txtNick.text = m_Info.nick;
		txtLevel.text = m_Info.lv.ToString();
		txtReputation.text = CommonHelper.GetThousandCommaText(m_Info.reputation);
		txtSkinRate.text = string.Format("{0}%", m_Info.skinRate);

		UIHelper.SetActive(goHelper, m_Info.type == (int)EFriendManagementType.MY_FRIEND_HELPER);
		UIHelper.SetActive(goSocial, m_Info.social != 0);

		// The clovers the friend's village still gives show on the friend list only.
		UIHelper.SetActive(goClover, bFriendTab && m_Info.clover > 0);
		txtClover.text = m_Info.clover.ToString();

		btnGift.interactable = m_Info.gift == GIFT_SENDABLE;
		btnRequest.interactable = true;
	}
	#endregion

	#region 버튼 이벤트
	/// <summary>
	/// Closes the screens and goes to the friend's village.
	/// </summary>
	public void OnButtonVisit()
	{
		if (null == m_Info || m_Info.type == TYPE_INVITE)
			return;

		SingletoneObject<UIManager>.Instance.HideAll();
		SingletoneObject<GameManager>.Instance.MoveVillage(m_Info.uNo);
	}

	/// <summary>
	/// One gift a day: the button turns off at once, the answer sets the gift state.
	/// </summary>
	public void OnButtonGift()
	{
		if (null == m_Info || m_Info.gift != GIFT_SENDABLE)
			return;

		Operation.SocialGiveGift(m_Info.uNo);
		m_Info.gift = 0;
		btnGift.interactable = false;
	}

	/// <summary>
	/// Removes the friend once the player confirms.
	/// </summary>
	public void OnButtonDelete()
	{
		if (null == m_Info)
			return;

		int uNo = m_Info.uNo;
		UIAlert.Show("TXT_ALARM", "TXT_DELETE_FRIEND", "BTN_OK", () =>
		{
			Operation.SocialDeleteFriend(uNo, DELETE_FRIEND);
		}, isCancelButton: true);
	}

	/// <summary>
	/// Asks the found user to be a friend; the button turns off once asked.
	/// </summary>
	public void OnButtonRequest()
	{
		if (null == m_Info)
			return;

		Operation.SocialRequestFriend(m_Info.uNo);
		btnRequest.interactable = false;
	}

	public void OnButtonAccept()
	{
		if (null == m_Info)
			return;

		Operation.SocialAcceptFriend(m_Info.uNo);
	}

	public void OnButtonRefuse()
	{
		if (null == m_Info)
			return;

		Operation.SocialDeleteFriend(m_Info.uNo, DELETE_REFUSE);
	}

	public void OnButtonCancel()
	{
		if (null == m_Info)
			return;

		Operation.SocialDeleteFriend(m_Info.uNo, DELETE_CANCEL);
	}

	/// <summary>
	/// The invite row opens the account page of the options, where a Facebook account is linked.
	/// </summary>
	public void OnButtonInvite()
	{
		UIOption uiOption = SingletoneObject<UIManager>.Instance.Show<UIOption>();
		if (null != uiOption)
		{
			uiOption.OnButtonAccount();
		}
	}
	#endregion
}
