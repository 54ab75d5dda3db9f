using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 알 거래 UI
/// The egg merchant's trade screen: the merchant, the egg he offers and the items he wants for it,
/// one slot per need. A slot is filled by putting the item in (UIEggInsertItem, Hatch 3) or by a
/// friend's help (is_help 2); one slot per deal may ask friends for help (is_help 1). Trading sends
/// the slots still open as owned items, and buys what is missing with cash; the merchant then leaves
/// to find his next egg and the traded egg arrives (Hatch 9, UIGetEggPopup). In a friend's village
/// the screen shows the friend's merchant, and only the slots the friend asked help for can be
/// filled.
/// </summary>
[UIAttribute(Type = typeof(UIEggDeal), UniqueID = "UIEggDeal", PrefabPath = "Depth2/UIEggDeal/UIEggDeal", IsMovable = true)]
public class UIEggDeal : UIBehaviour, IWebResponseHandler
{
	#region Const
	private const int SUBKEY_HATCH = 1;			// 알/상인 정보 (Operation.Hatch)
	private const int SUBKEY_TRADE = 2;			// 알 거래 (Operation.TradeEgg)
	private const int SUBKEY_INSERT = 3;		// 재료 넣기 (Operation.InsertTradeNeedItem)
	private const int TUTORIAL_SEQ_TRADE = 18;	// the tutorial's egg trade (its egg shows at the same step, UIGetEggPopup)
	#endregion

	#region inspector
	[Header("[Merchant]")]
	public Image			imgMerchant;		// 상인 아이콘
	public Text				txtMerchantName;	// 상인 이름
	public Image			imgEgg;				// 거래할 알
	public GameObject[]		goEggStar;			// 알 등급

	[Header("[Need Slot]")]
	public RectTransform[]	rtSlots;			// 재료 슬롯 (재료 넣기 팝업 위치)
	public Image[]			imgSlotItems;		// 재료 아이콘
	public Text[]			txtSlotCounts;		// 재료 수량
	public GameObject[]		goSlotCompletes;	// 채워진 슬롯
	public GameObject[]		goSlotFriendIcons;	// 도움 요청중
	public Image[]			imgSlotHelpUsers;	// 도와준 친구 사진
	public BoxInsertAction[] slotInsertActions;	// 재료 넣는 연출

	/// <summary>
	/// Offset of the insert popup from its slot.
	/// </summary>
	public Vector3			vInsertPopupOffset = new Vector3(0f, 0.5f, 0f);

	[Header("[Trade]")]
	public UIButton			btnTrade;			// 거래 버튼
	public Text				txtTradeCash;		// 모자란 재료를 살 캐시
	public GameObject		goTradeCash;		// 캐시 표시
	public GameObject		goLock;				// 거래 중 잠금
	#endregion

	#region Variable
	private MerchantInfo	merchantInfo;
	private bool			bLock = false;
	#endregion

	#region Properties
	public MerchantInfo MerchantInfo
	{
		get { return merchantInfo; }
	}

	/// <summary>
	/// True while one of the slots asks for help or was filled by a friend: a deal takes one help
	/// only.
	/// </summary>
	public bool EggDealNowHelp
	{
		get
		{
			if (null == merchantInfo) return false;
			return merchantInfo.need.Exists(item => item.is_help != 0);
		}
	}

	/// <summary>
	/// True from the trade request until the traded egg arrives.
	/// </summary>
	public bool IsLock
	{
		get { return bLock; }
	}
	#endregion

	#region MonoBehaviour
	protected override void OnEnable()
	{
		base.OnEnable();
		WebManager.AddListenerWebResponse(this);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		WebManager.RemoveListenerWebResponse(this);
	}
	#endregion

	#region UIBehaviour
	public override void Init()
	{
		base.Init();

		merchantInfo = null;
		SetLock(false);
	}

	public override void UpdateUI(object param = null)
	{
		base.UpdateUI(param);

		if (null != merchantInfo)
		{
			DrawNeeds();
		}
	}

	/// <summary>
	/// The tutorial's trade step takes the trade button's tap.
	/// </summary>
	public override void TutorialSequenceUpdate()
	{
		base.TutorialSequenceUpdate();

		if (TutorialManager.TutorialNo == (int)ETutorial.MAIN_TUTORIAL && TutorialManager.TutorialSequence == TUTORIAL_SEQ_TRADE)
		{
			btnTrade.TutorialUnlock();
		}
	}
	#endregion

	#region public method
	/// <summary>
	/// Shows the merchant's deal. A null merchant (none is ready) closes the screen.
	/// </summary>
	public void SetData(MerchantInfo info)
	{
		merchantInfo = info;
		if (null == merchantInfo)
		{
			Hide();
			return;
		}

		imgMerchant.sprite = GameHelper.GetMerchantIcon(merchantInfo.no);
		CfgMerchant cfgMerchant = CfgMerchant.Get(merchantInfo.no);
		txtMerchantName.text = (null == cfgMerchant) ? string.Empty : cfgMerchant.LocalizeName;

		// The offered egg: its picture by egg number, its stars by the egg's rarity.
		CfgEgg cfgEgg = CfgEgg.Get(merchantInfo.eNo);
		int nRarity = (null == cfgEgg) ? 0 : cfgEgg.egg_rarity;
		Sprite spEgg = GameHelper.GetEggImage(merchantInfo.eNo);
		if (null == spEgg && nRarity > 0)
		{
			spEgg = GameHelper.getEggIcon(nRarity);
		}
		imgEgg.sprite = spEgg;
		for (int i = 0; i < goEggStar.Length; i++)
		{
			goEggStar[i].SetActive(i < nRarity);
		}

		DrawNeeds();
	}

	/// <summary>
	/// A friend has filled a slot (is_help 2): the helper's picture is given to the helped slots
	/// that have none yet, and the slots are drawn again.
	/// </summary>
	public void RefreshSetData(string fThumb)
	{
		if (null == merchantInfo) return;

		if (!string.IsNullOrEmpty(fThumb))
		{
			for (int i = 0; i < merchantInfo.need.Count; i++)
			{
				MerchantNeedItem need = merchantInfo.need[i];
				if (need.is_help == 2 && string.IsNullOrEmpty(need.fThumb))
				{
					need.fThumb = fThumb;
				}
			}
		}

		SoundManager.Play(ESoundEffect.SOCIAL_EGGTRADE_COMPLETE);
		DrawNeeds();
	}

	/// <summary>
	/// Takes the merchant's newest data from the village's merchant list (a Hatch answer replaces
	/// the list), hands it to the map merchant and draws it again.
	/// </summary>
	public void RefreshEggDeal()
	{
		if (null == merchantInfo) return;

		UserBase user = UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER : (UserBase)UserManager.USER;
		MerchantInfo newInfo = (null == user) ? null : user.merchants.Find(item => item.no == merchantInfo.no);
		if (null != newInfo && (object)newInfo != (object)merchantInfo)
		{
			SingletoneObject<NpcController>.Instance.ResetMerchantInfo(newInfo);
			merchantInfo = newInfo;
		}

		SetData(merchantInfo);
	}

	/// <summary>
	/// Trades the egg. The open slots are paid with the user's own items; what is missing is
	/// bought with cash through the lack-of-item popup first. The items are taken and the
	/// experience given before the request, as every other insert does.
	/// </summary>
	public void StartDeal()
	{
		if (null == merchantInfo || bLock || UserManager.IsVisitingFriendVillage)
			return;

		Dictionary<int, int> dtLack = new Dictionary<int, int>();
		Dictionary<int, int> dtUse = new Dictionary<int, int>();
		int nCash;
		int nExp;
		CalcOpenNeeds(dtUse, dtLack, out nCash, out nExp);

		if (dtLack.Count > 0)
		{
			// The popup takes the cash (and what it bought); the trade goes only if it is
			// confirmed.
			UILackOfItem.Show(dtLack, delegate ()
			{
				Trade(dtUse, nExp, nCash);
			});
		}
		else
		{
			Trade(dtUse, nExp, 0);
		}
	}

	/// <summary>
	/// Locks the screen while a trade is on its way (true). Unlocking after the traded egg arrived
	/// reads the merchant again; a merchant gone to find his next egg closes the screen.
	/// </summary>
	public void SetLockUI(bool value)
	{
		SetLock(value);

		if (value || null == merchantInfo)
			return;

		RefreshEggDeal();
		if (merchantInfo.et > WebManager.ServerTime)
		{
			Hide();
		}
	}
	#endregion

	#region private method
	private void SetLock(bool value)
	{
		bLock = value;
		UIHelper.SetActive(goLock, value);
		btnTrade.interactable = !value && !UserManager.IsVisitingFriendVillage;
	}

	/// <summary>
	/// A slot is filled once its item went in (the item number drops to 0 or below) or a friend
	/// filled it.
	/// </summary>
	private static bool IsFilled(MerchantNeedItem need)
	{
		return need.no <= 0 || need.is_help == 2;
	}

	/// <summary>
	/// Sums what the open slots take: the owned items used (dtUse), the missing ones (dtLack), the
	/// cash that buys them and the experience. Stock used for an earlier slot of the same item
	/// isn't counted twice.
	/// </summary>
	private void CalcOpenNeeds(Dictionary<int, int> dtUse, Dictionary<int, int> dtLack, out int nCash, out int nExp)
	{
		nCash = 0;
		nExp = 0;

		for (int i = 0; i < merchantInfo.need.Count; i++)
		{
			MerchantNeedItem need = merchantInfo.need[i];
			if (IsFilled(need))
				continue;

			CfgProduct cfgProduct = CfgProduct.Get(need.no);
			int nHave = SingletoneObject<UserManager>.Instance.GetItemCount(need.no);
			if (dtUse.ContainsKey(need.no))
			{
				nHave = Mathf.Max(0, nHave - dtUse[need.no]);
			}

			int nUse = Mathf.Min(nHave, need.cnt);
			int nLack = need.cnt - nUse;

			if (nUse > 0)
			{
				if (dtUse.ContainsKey(need.no)) dtUse[need.no] += nUse;
				else dtUse.Add(need.no, nUse);
			}

			if (nLack > 0)
			{
				if (dtLack.ContainsKey(need.no)) dtLack[need.no] += nLack;
				else dtLack.Add(need.no, nLack);

				if (null != cfgProduct) nCash += cfgProduct.cash_price * nLack;
			}

			// Experience counts bought items as well as owned ones.
			if (null != cfgProduct) nExp += cfgProduct.exp * need.cnt;
		}
	}

	private void Trade(Dictionary<int, int> dtUse, int nExp, int nCash)
	{
		foreach (KeyValuePair<int, int> item in dtUse)
		{
			SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, item.Value, true);
		}

		if (nExp > 0)
		{
			SingletoneObject<UserManager>.Instance.IncreaseExp(nExp, btnTrade.transform.position);
		}

		SetLock(true);
		Operation.TradeEgg(merchantInfo.no, nCash);
	}

	private void DrawNeeds()
	{
		List<MerchantNeedItem> ltNeed = merchantInfo.need;

		for (int i = 0; i < rtSlots.Length; i++)
		{
			UIHelper.SetActive(rtSlots[i], i < ltNeed.Count);
		}

		for (int i = 0; i < ltNeed.Count; i++)
		{
			MerchantNeedItem need = ltNeed[i];
			bool bFilled = IsFilled(need);

			if (i < imgSlotItems.Length)
			{
				UIHelper.SetActive(imgSlotItems[i], !bFilled);
				if (!bFilled) imgSlotItems[i].sprite = GameHelper.GetItemSprite(need.no);
			}

			if (i < txtSlotCounts.Length)
			{
				UIHelper.SetActive(txtSlotCounts[i], !bFilled);
				if (!bFilled)
				{
					txtSlotCounts[i].text = string.Format("x{0}", need.cnt);
					GameHelper.SetItemTextColor(txtSlotCounts[i], need.no, need.cnt);
				}
			}

			if (i < goSlotCompletes.Length) goSlotCompletes[i].SetActive(bFilled);
			if (i < goSlotFriendIcons.Length) goSlotFriendIcons[i].SetActive(need.is_help == 1);

			if (i < imgSlotHelpUsers.Length)
			{
				bool bHelper = need.is_help == 2 && !string.IsNullOrEmpty(need.fThumb);
				UIHelper.SetActive(imgSlotHelpUsers[i], bHelper);
				if (bHelper) GameHelper.GetProfileImage(GameHelper.EProfileAtlas.EggDeal, need.fThumb, imgSlotHelpUsers[i]);
			}
		}

		// The trade button shows the cash the missing items would cost.
		int nCash = 0;
		if (!UserManager.IsVisitingFriendVillage)
		{
			int nExp;
			CalcOpenNeeds(new Dictionary<int, int>(), new Dictionary<int, int>(), out nCash, out nExp);
		}
		UIHelper.SetActive(goTradeCash, nCash > 0);
		txtTradeCash.text = nCash > 0 ? nCash.ToString() : string.Empty;

		btnTrade.interactable = !bLock && !UserManager.IsVisitingFriendVillage;
	}

	/// <summary>
	/// The slot's item falls into it, as the insert popup puts it in.
	/// </summary>
	private void PlayInsert(int index)
	{
		if (null == merchantInfo || index >= merchantInfo.need.Count)
			return;

		MerchantNeedItem need = merchantInfo.need[index];
		if (index < slotInsertActions.Length)
		{
			slotInsertActions[index].StartAction(need.no, need.cnt, null, ESoundEffect.EGGTRADE_MATERIAL);
		}
		else
		{
			SoundManager.Play(ESoundEffect.EGGTRADE_MATERIAL);
		}
	}
	#endregion

	#region 버튼 이벤트
	/// <summary>
	/// A tap on a need slot opens the insert popup over it. A filled slot shows the friend who filled
	/// it, if one did; in a friend's village only the slots the friend asked help for react.
	/// </summary>
	public void OnButtonSlot(int index)
	{
		if (null == merchantInfo || bLock || index < 0 || index >= merchantInfo.need.Count)
			return;

		MerchantNeedItem need = merchantInfo.need[index];

		SoundManager.Play(ESoundEffect.EGGTRADE_BOX_TAP);

		if (IsFilled(need))
		{
			// A slot a friend filled shows who helped (the need's kept friend).
			if (null != need.friend) SingletoneObject<UIManager>.Instance.Show<UIFriendHelpedMe>().SetData(need.friend);
			return;
		}

		if (UserManager.IsVisitingFriendVillage && need.is_help != 1)
			return;

		Transform trSlot = index < rtSlots.Length ? (Transform)rtSlots[index] : transform;
		int nSlot = index;

		UIEggInsertItem uiInsert = SingletoneObject<UIManager>.Instance.Show<UIEggInsertItem>();
		if (null != uiInsert)
		{
			uiInsert.SetInfo(EInsertItemUI.EggDeal, trSlot, vInsertPopupOffset, need.no, need.cnt, merchantInfo.no, need.bNo, index, () => PlayInsert(nSlot), null, need.is_help);
		}
	}

	/// <summary>
	/// While a slot still waits for a friend's help, the merchant is asked for again first: the
	/// answer refreshes the screen and starts the deal (UIManager.isRefreshUI). Otherwise the deal
	/// starts at once.
	/// </summary>
	public void OnButtonTrade()
	{
		if (null == merchantInfo || bLock || UserManager.IsVisitingFriendVillage)
			return;

		if (merchantInfo.need.Exists(item => item.is_help == 1))
		{
			SingletoneObject<UIManager>.Instance.isRefreshUI = true;
			Operation.Hatch(merchantInfo.no);
			return;
		}

		StartDeal();
	}

	/// <summary>
	/// The screen stays while a trade is on its way.
	/// </summary>
	public override void OnButtonClose()
	{
		if (bLock) return;
		base.OnButtonClose();
	}

	public override void OnButtonEscape()
	{
		if (bLock) return;
		base.OnButtonEscape();
	}
	#endregion

	#region IWebResponseHandler Impl
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if (api.OpCode != EOpCode.Hatch || null == merchantInfo)
			return;

		switch (api.SubKey)
		{
			case SUBKEY_INSERT:
				ResInsertNeedItem(api.Data);
				break;

			case SUBKEY_TRADE:
				// The summoning building has put the merchant's next deal in place and sent him to
				// find his egg. The traded egg is asked for; its answer unlocks the screen.
				if (!bLock) break;
				SoundManager.Play(ESoundEffect.EGGTRADE_BOX_COMPLETE);
				SingletoneObject<UIManager>.Instance.BlockEvent();
				Operation.GetEgg(0);
				break;
		}
	}

	/// <summary>
	/// Hatch 3: the answer's "mc" (the merchant) or "need" (the slot) replaces the local data;
	/// without either, the slot named by "bNo" is marked filled.
	/// </summary>
	private void ResInsertNeedItem(Dictionary<string, object> data)
	{
		if (null != data && data.ContainsKey("mc"))
		{
			MerchantInfo newInfo = CommonHelper.ObjectToGenericType<MerchantInfo>(data["mc"]);
			if (null != newInfo && newInfo.no == merchantInfo.no)
			{
				UserBase user = UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER : (UserBase)UserManager.USER;
				int idx = user.merchants.FindIndex(item => item.no == newInfo.no);
				if (idx >= 0) user.merchants[idx] = newInfo;
				SingletoneObject<NpcController>.Instance.ResetMerchantInfo(newInfo);
				merchantInfo = newInfo;
			}
		}
		else if (null != data && data.ContainsKey("need"))
		{
			MerchantNeedItem need = CommonHelper.ObjectToGenericType<MerchantNeedItem>(data["need"]);
			int needIndex = merchantInfo.need.FindIndex(item => item.bNo == need.bNo);
			if (needIndex >= 0)
			{
				merchantInfo.need[needIndex] = need;
			}
		}
		else if (null != data && data.ContainsKey("bNo"))
		{
			int bNo = System.Convert.ToInt32(data["bNo"]);
			MerchantNeedItem need = merchantInfo.need.Find(item => item.bNo == bNo);
			if (null != need)
			{
				need.no = 0;
			}
		}

		SetData(merchantInfo);
	}
	#endregion
}
