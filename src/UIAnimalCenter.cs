using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 동물 보호소 UI
/// Screen of the animal center: one animal at a time, browsed with the arrows in group order. An
/// owned animal shows its level and the souls gathered toward its next level; once they reach the
/// next level's souls it can be fed, which raises its level and pays cash (Animal 2). Animals not
/// owned yet are a black silhouette. The group line counts the owned animals of the animal's group
/// against the group's goal.
/// </summary>
[UIAttribute(Type = typeof(UIAnimalCenter), UniqueID = "UIAnimalCenter", PrefabPath = "Depth2/UIAnimalCenter/UIAnimalCenter", IsObjectUI = true, IsMovable = true)]
public class UIAnimalCenter : UIObjectBehaviour, IWebResponseHandler
{
	#region Const
	private const int SUBKEY_REWARD = 2;		// Operation.AnimalCenterReward
	#endregion

	#region inspector
	public SkeletonGraphic	spineAnimal;		// 동물 스파인
	public Text				txtName;			// 이름
	public Text				txtDes;				// 설명
	public Text				txtLevel;			// 레벨
	public Image			imgSoulProgress;	// 영혼 게이지
	public Text				txtSoul;			// 영혼 (현재/필요)
	public Text				txtGroup;			// 그룹 수집 (보유/목표)
	public UIButton			btnReward;			// 먹이 주기 (레벨업, 캐시 보상)
	public GameObject		goNotHave;			// 미보유 표시
	public GameObject		goArrowLeft;
	public GameObject		goArrowRight;
	#endregion

	#region Variable
	private List<CfgAnimal> ltCfgAnimal = new List<CfgAnimal>();
	private int nIndex = 0;
	private int nRequestNo = 0;			// 보상을 요청한 동물 번호 (0 요청 없음)
	#endregion

	#region Properties
	/// <summary>
	/// The animals of the village shown: the visited friend's in a friend's village.
	/// </summary>
	private AnimalCenterInfo Animals
	{
		get
		{
			UserBase user = UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER : (UserBase)UserManager.USER;
			return (null == user) ? null : user.animals;
		}
	}

	/// <summary>
	/// The animal shown, null when the animal table is empty.
	/// </summary>
	public CfgAnimal SelectCfgAnimal
	{
		get
		{
			if (nIndex < 0 || nIndex >= ltCfgAnimal.Count) return null;
			return ltCfgAnimal[nIndex];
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
		nRequestNo = 0;
	}

	/// <summary>
	/// Opens on the first animal that can be fed, otherwise on the first animal.
	/// </summary>
	public override void SetData(MapBuilding mapBuilding)
	{
		base.SetData(mapBuilding);

		ltCfgAnimal.Clear();
		List<CfgAnimal> ltAll = DataManager.GetCfgList<CfgAnimal>();
		if (null != ltAll)
		{
			ltCfgAnimal.AddRange(ltAll);
		}
		ltCfgAnimal.Sort((x, y) =>
		{
			if (x.group_no != y.group_no) return x.group_no < y.group_no ? -1 : 1;
			return x.no.CompareTo(y.no);
		});

		nIndex = ltCfgAnimal.FindIndex(item => IsRewardable(GetAnimalInfo(item)));
		if (nIndex < 0) nIndex = 0;

		UpdateUI();
	}

	public override void UpdateUI(object param = null)
	{
		base.UpdateUI(param);

		CfgAnimal cfgAnimal = SelectCfgAnimal;
		UIHelper.SetActive(goArrowLeft, nIndex > 0);
		UIHelper.SetActive(goArrowRight, nIndex < ltCfgAnimal.Count - 1);
		if (null == cfgAnimal)
			return;

		AnimalInfo info = GetAnimalInfo(cfgAnimal);
		bool bHave = IsHave(info);

		txtName.text = cfgAnimal.LocalizeName;
		txtDes.text = cfgAnimal.LocalizeDes;
		UIHelper.SetActive(goNotHave, !bHave);

		// Animal skins are named by their animal number.
		spineAnimal.skeletonDataAsset = GameHelper.GetAnimalSpine(cfgAnimal.group_no);
		spineAnimal.initialSkinName = cfgAnimal.no.ToString();
		spineAnimal.Initialize(true);
		spineAnimal.color = bHave ? Color.white : Color.black;
		if (null != spineAnimal.AnimationState)
		{
			spineAnimal.AnimationState.SetAnimation(0, "idle_f", true);
		}

		UIHelper.SetActive(txtLevel, bHave);
		txtLevel.text = bHave ? info.lv.ToString() : string.Empty;

		// Souls toward the next level; no row for the next level means the top level.
		int nSoul = bHave ? info.soul : 0;
		CfgAnimalLv cfgNextLv = CfgAnimalLv.Get((bHave ? info.lv : 0) + 1);
		if (null == cfgNextLv)
		{
			imgSoulProgress.fillAmount = 1f;
			txtSoul.text = "MAX";
		}
		else
		{
			imgSoulProgress.fillAmount = cfgNextLv.soul > 0 ? Mathf.Clamp01((float)nSoul / cfgNextLv.soul) : 1f;
			txtSoul.text = string.Format("{0}/{1}", nSoul, cfgNextLv.soul);
		}

		UIHelper.SetActive(btnReward, IsRewardable(info) && !UserManager.IsVisitingFriendVillage);
		btnReward.interactable = 0 == nRequestNo;

		// 그룹 수집 현황
		List<CfgAnimal> ltGroup = CfgAnimal.GetGroup(cfgAnimal.group_no);
		int nHaveCount = 0;
		for (int i = 0; i < ltGroup.Count; i++)
		{
			if (IsHave(GetAnimalInfo(ltGroup[i]))) nHaveCount++;
		}
		CfgAnimalGroup cfgGroup = CfgAnimalGroup.Get(cfgAnimal.group_no);
		int nGoal = (null == cfgGroup || cfgGroup.goal <= 0) ? ltGroup.Count : cfgGroup.goal;
		txtGroup.text = string.Format("{0}/{1}", nHaveCount, nGoal);
	}
	#endregion

	#region private method
	private AnimalInfo GetAnimalInfo(CfgAnimal cfgAnimal)
	{
		AnimalCenterInfo animals = Animals;
		if (null == animals || null == cfgAnimal)
			return null;

		List<AnimalInfo> group;
		if (!animals.AnimalGroupDic.TryGetValue(cfgAnimal.group_no, out group))
			return null;

		return group.Find(item => item.no == cfgAnimal.no);
	}

	/// <summary>
	/// Animals with neither level nor soul are not owned yet.
	/// </summary>
	private static bool IsHave(AnimalInfo info)
	{
		return null != info && (info.lv > 0 || info.soul > 0);
	}

	/// <summary>
	/// Can be fed: owned, a next level exists and its souls are gathered.
	/// </summary>
	private static bool IsRewardable(AnimalInfo info)
	{
		if (!IsHave(info)) return false;

		CfgAnimalLv cfgNextLv = CfgAnimalLv.Get(info.lv + 1);
		return null != cfgNextLv && info.soul >= cfgNextLv.soul;
	}
	#endregion

	#region 버튼 이벤트
	public void OnButtonLeft()
	{
		if (nIndex <= 0) return;

		nIndex--;
		UpdateUI();
	}

	public void OnButtonRight()
	{
		if (nIndex >= ltCfgAnimal.Count - 1) return;

		nIndex++;
		UpdateUI();
	}

	/// <summary>
	/// A tap on the animal plays its voice, or the "not owned" sound.
	/// </summary>
	public void OnButtonAnimal()
	{
		bool bHave = IsHave(GetAnimalInfo(SelectCfgAnimal));
		SoundManager.Play(bHave ? ESoundEffect.ANIMAL_TAP : ESoundEffect.ANIMAL_NOT_HAVE);

		if (bHave && null != spineAnimal.AnimationState)
		{
			spineAnimal.AnimationState.SetAnimation(0, "special_f", false);
			spineAnimal.AnimationState.AddAnimation(0, "idle_f", true, 0f);
		}
	}

	/// <summary>
	/// Feeds the shown animal: one request at a time.
	/// </summary>
	public void OnButtonReward()
	{
		if (0 != nRequestNo || UserManager.IsVisitingFriendVillage)
			return;

		CfgAnimal cfgAnimal = SelectCfgAnimal;
		if (null == cfgAnimal || !IsRewardable(GetAnimalInfo(cfgAnimal)))
			return;

		nRequestNo = cfgAnimal.no;
		btnReward.interactable = false;
		Operation.AnimalCenterReward(cfgAnimal.no);
	}
	#endregion

	#region IWebResponseHandler Impl
	/// <summary>
	/// Animal 2: the animal takes the answer's "lv" and "soul" (without them it spends the next
	/// level's souls and goes up one level), and the answer's "cash" is paid. The first level up
	/// plays its own sound.
	/// </summary>
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if (api.OpCode != EOpCode.Animal || api.SubKey != SUBKEY_REWARD || 0 == nRequestNo)
			return;

		CfgAnimal cfgAnimal = CfgAnimal.Get(nRequestNo);
		AnimalInfo info = GetAnimalInfo(cfgAnimal);
		nRequestNo = 0;

		Dictionary<string, object> data = api.Data;
		if (null != info)
		{
			int nPrevLv = info.lv;
			if (null != data && data.ContainsKey("lv"))
			{
				info.lv = System.Convert.ToInt32(data["lv"]);
				if (data.ContainsKey("soul")) info.soul = System.Convert.ToInt32(data["soul"]);
			}
			else
			{
				CfgAnimalLv cfgNextLv = CfgAnimalLv.Get(info.lv + 1);
				if (null != cfgNextLv)
				{
					info.soul -= cfgNextLv.soul;
					info.lv += 1;
				}
			}

			SoundManager.Play(nPrevLv <= 0 ? ESoundEffect.ANIMAL_FIRST_CASH : ESoundEffect.ANIMAL_LEVELUP);
		}

		if (null != data && data.ContainsKey("cash"))
		{
			int nCash = System.Convert.ToInt32(data["cash"]);
			if (nCash > 0)
			{
				SingletoneObject<UserManager>.Instance.IncreaseCash(nCash, btnReward.transform.position);
				SoundManager.Play(ESoundEffect.ANIMAL_CASH);
			}
		}

		MapAnimalCenter mapAnimalCenter = SingletoneObject<BuildingController>.Instance.mapAnimalCenter;
		if (null != mapAnimalCenter)
		{
			mapAnimalCenter.CheckIconCondition();
		}

		UpdateUI();
	}
	#endregion
}
