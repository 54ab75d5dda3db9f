using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 수집 건물 UI
/// Screen of a collection building: its level, the fame all its levels give, and what the next
/// level costs (coins and up to four items) and adds to fame. Upgrading takes the coins and items;
/// what is missing is bought with cash through the lack-of-item popup, and the cash upgrade is sent
/// then. The answer raises the building's level and the user's fame.
/// </summary>
[UIAttribute(Type = typeof(UICollection), UniqueID = "UICollection", PrefabPath = "Depth2/UICollection/UICollection", IsObjectUI = true, IsMovable = true)]
public class UICollection : UIObjectBehaviour, IWebResponseHandler
{
	#region Const
	private const int SUBKEY_LEVEL_UP = 16;				// Operation.BuildingCollectionLevelUp
	private const int SUBKEY_LEVEL_UP_CASH = 17;		// Operation.BuildingCollectionLevelUpUseCash
	#endregion

	#region inspector
	public Image		imgBuilding;			// 건물 썸네일
	public Text			txtName;				// 건물 이름
	public Text			txtLevel;				// 레벨 (현재/최대)
	public Text			txtReputation;			// 모든 레벨이 주는 명성
	public Text			txtNextReputation;		// 다음 레벨이 더하는 명성

	[Header("[Upgrade]")]
	public GameObject	goUpgrade;				// 다음 레벨 비용 (최대 레벨이면 숨김)
	public GameObject	goNeedGrid;				// 필요 재료 (UINeedItem 을 만들어 넣음)
	public Text			txtNeedCoin;			// 필요 코인
	public UIButton		btnUpgrade;
	public GameObject	goMaxLevel;				// 최대 레벨 표시
	#endregion

	#region Variable
	private List<UINeedItem> ltUINeedItem = new List<UINeedItem>();
	private bool bRequest = false;
	#endregion

	#region Properties
	/// <summary>
	/// Config of the next level, null at the top level.
	/// </summary>
	private CfgCollectBuildLv NextLevelCfg
	{
		get
		{
			if (null == BuildingInfo) return null;
			return CfgCollectBuildLv.Get(BuildingInfo.bNo, BuildingInfo.lv + 1);
		}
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

	#region UIObjectBehaviour
	public override void Init()
	{
		base.Init();
		bRequest = false;
	}

	public override void SetData(MapBuilding mapBuilding)
	{
		base.SetData(mapBuilding);

		UpdateUI();
	}

	public override void UpdateUI(object param = null)
	{
		base.UpdateUI(param);

		if (null == BuildingInfo || null == CfgBuild)
			return;

		int nBNo = BuildingInfo.bNo;
		int nLv = BuildingInfo.lv;
		int nMaxLv = CfgCollectBuildLv.CollectionMaxLevel(nBNo);

		imgBuilding.sprite = GameHelper.GetBuildingThumbnailSprite(CfgBuild);
		txtName.text = CfgBuild.LocalizeName;
		txtLevel.text = string.Format("{0}/{1}", nLv, nMaxLv);

		// The fame of every level reached, as the building controller counts it.
		int nReputation = 0;
		for (int i = 1; i <= nLv; i++)
		{
			CfgCollectBuildLv cfgLv = CfgCollectBuildLv.Get(nBNo, i);
			if (null != cfgLv) nReputation += cfgLv.plus_reputation;
		}
		txtReputation.text = CommonHelper.GetThousandCommaText(nReputation);

		CfgCollectBuildLv cfgNext = NextLevelCfg;
		bool bMax = null == cfgNext;
		UIHelper.SetActive(goUpgrade, !bMax);
		UIHelper.SetActive(goMaxLevel, bMax);
		UIHelper.SetActive(txtNextReputation, !bMax);

		for (int i = 0; i < ltUINeedItem.Count; i++)
		{
			UIHelper.SetActive(ltUINeedItem[i], false);
		}

		if (bMax)
			return;

		txtNextReputation.text = string.Format("+{0}", cfgNext.plus_reputation);
		txtNeedCoin.text = CommonHelper.GetThousandCommaText(cfgNext.coin);
		txtNeedCoin.color = UserManager.USER.coin >= cfgNext.coin ? Color.white : Color.red;

		// Needed items go into rows made in code, reused by position.
		Dictionary<int, int> dtItem = GetNeedItems(cfgNext);
		int nCount = 0;
		foreach (KeyValuePair<int, int> item in dtItem)
		{
			UINeedItem uiNeedItem = null;
			if (nCount < ltUINeedItem.Count)
			{
				uiNeedItem = ltUINeedItem[nCount];
			}
			else
			{
				uiNeedItem = UINeedItem.Create(goNeedGrid);
				if (null == uiNeedItem) break;
				ltUINeedItem.Add(uiNeedItem);
			}

			uiNeedItem.SetNeedItem(item.Key, item.Value, true);
			UIHelper.SetActive(uiNeedItem, true);
			nCount++;
		}

		btnUpgrade.interactable = !bRequest && !UserManager.IsVisitingFriendVillage;
	}
	#endregion

	#region private method
	/// <summary>
	/// The items of a level row with a positive count. Two slots of the same item add up.
	/// </summary>
	private static Dictionary<int, int> GetNeedItems(CfgCollectBuildLv cfg)
	{
		Dictionary<int, int> dtItem = new Dictionary<int, int>();
		AddNeed(dtItem, cfg.item1_no, cfg.item1_cnt);
		AddNeed(dtItem, cfg.item2_no, cfg.item2_cnt);
		AddNeed(dtItem, cfg.item3_no, cfg.item3_cnt);
		AddNeed(dtItem, cfg.item4_no, cfg.item4_cnt);
		return dtItem;
	}

	private static void AddNeed(Dictionary<int, int> dtItem, int no, int cnt)
	{
		if (cnt <= 0) return;

		if (dtItem.ContainsKey(no)) dtItem[no] += cnt;
		else dtItem.Add(no, cnt);
	}

	/// <summary>
	/// Takes what the user owns of the cost (coins and items) and sends the upgrade.
	/// </summary>
	private void LevelUp(CfgCollectBuildLv cfgNext, Dictionary<int, int> dtItem, bool bUseCash)
	{
		int nCoin = Mathf.Min(cfgNext.coin, UserManager.USER.coin);
		if (nCoin > 0)
		{
			SingletoneObject<UserManager>.Instance.DecreaseCoin(nCoin);
		}

		foreach (KeyValuePair<int, int> item in dtItem)
		{
			int nHave = SingletoneObject<UserManager>.Instance.GetItemCount(item.Key);
			int nUse = Mathf.Min(nHave, item.Value);
			if (nUse > 0)
			{
				SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, nUse);
			}
		}

		bRequest = true;
		btnUpgrade.interactable = false;

		if (bUseCash)
			Operation.BuildingCollectionLevelUpUseCash(BuildingInfo.bIdx);
		else
			Operation.BuildingCollectionLevelUp(BuildingInfo.bIdx);
	}
	#endregion

	#region 버튼 이벤트
	public void OnButtonUpgrade()
	{
		if (bRequest || null == BuildingInfo || UserManager.IsVisitingFriendVillage)
			return;

		CfgCollectBuildLv cfgNext = NextLevelCfg;
		if (null == cfgNext)
			return;

		Dictionary<int, int> dtItem = GetNeedItems(cfgNext);

		// What is missing: coins under the money key, items by number.
		Dictionary<int, int> dtLack = new Dictionary<int, int>();
		if (UserManager.USER.coin < cfgNext.coin)
		{
			dtLack.Add((int)EMoneyType.Coin, cfgNext.coin - UserManager.USER.coin);
		}
		foreach (KeyValuePair<int, int> item in dtItem)
		{
			int nHave = SingletoneObject<UserManager>.Instance.GetItemCount(item.Key);
			if (nHave < item.Value)
			{
				dtLack.Add(item.Key, item.Value - nHave);
			}
		}

		if (dtLack.Count > 0)
		{
			UILackOfItem.Show(dtLack, delegate ()
			{
				LevelUp(cfgNext, dtItem, true);
			});
		}
		else
		{
			LevelUp(cfgNext, dtItem, false);
		}
	}
	#endregion

	#region IWebResponseHandler Impl
	/// <summary>
	/// Building 16/17: the building goes up one level (or to the answer's "lv") and the user's fame
	/// grows by the level's plus_reputation.
	/// </summary>
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if (api.OpCode != EOpCode.Building)
			return;

		if (api.SubKey != SUBKEY_LEVEL_UP && api.SubKey != SUBKEY_LEVEL_UP_CASH)
			return;

		if (!bRequest || null == BuildingInfo)
			return;

		bRequest = false;

		int nPrevLv = BuildingInfo.lv;
		int nNewLv = nPrevLv + 1;
		if (null != api.Data && api.Data.ContainsKey("lv"))
		{
			nNewLv = System.Convert.ToInt32(api.Data["lv"]);
		}
		BuildingInfo.lv = nNewLv;

		int nAddReputation = 0;
		for (int i = nPrevLv + 1; i <= nNewLv; i++)
		{
			CfgCollectBuildLv cfgLv = CfgCollectBuildLv.Get(BuildingInfo.bNo, i);
			if (null != cfgLv) nAddReputation += cfgLv.plus_reputation;
		}
		if (nAddReputation > 0)
		{
			SingletoneObject<UserManager>.Instance.IncreaseReputation(nAddReputation);
		}

		SoundManager.Play(ESoundEffect.COLLECTION_UPGRADE);
		UpdateUI();
	}
	#endregion
}
