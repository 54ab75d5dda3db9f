using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 부화 결과 UI
/// What a hatch gave: a dragon (a new one, or a new skin of one already owned), the dragon's
/// spirits when that skin was owned already, an animal, or an item. SetInfo takes the hatch reply
/// and applies the dragon, spirit or item to the user; CreateObj draws the result once the hatch
/// animation is over (the hatchery keeps the screen hidden until then), and StartSREff adds the
/// card effect of a super rare dragon. Closing hands control back to the hatchery, if it is open.
/// </summary>
[UIAttribute(Type = typeof(UIHatchResult), UniqueID = "UIHatchResult", PrefabPath = "Depth2/UIDragonSummon/UIHatchResult", CanvasType = EUICanvasType.MIDDLE, IsMovable = true, HideUIMain = false)]
public class UIHatchResult : UIBehaviour
{
	#region Type
	/// <summary>
	/// What the result shows. The value is also the ribbon's number (ribbon{0}_kor).
	/// </summary>
	public enum EResultKind
	{
		Animal = 0,		// 동물
		Dragon = 1,		// 드래곤 (신규 드래곤, 신규 스킨)
		Spirit = 2,		// 중복 드래곤의 정령
		Item = 3,		// 아이템
	}

	/// <summary>
	/// The hatch reply's type: 0 an animal, 1 a dragon skin; anything else is an item.
	/// </summary>
	private const int TYPE_ANIMAL = 0;
	private const int TYPE_DRAGON = 1;
	#endregion

	#region inspector
	public Image			imgRibbon;			// 결과 타이틀
	public GameObject		goResult;			// 결과 내용 (CreateObj 에서 표시)
	public SkeletonGraphic	spineResult;		// 드래곤, 동물 스파인
	public Image			imgIcon;			// 정령, 아이템 아이콘
	public Image			imgRarity;			// 드래곤 등급
	public Text				txtName;			// 이름
	public Text				txtCount;			// 수량
	public GameObject		goNew;				// 처음 얻은 드래곤 표시
	public GameObject		goSREffect;			// SR 카드 연출
	#endregion

	#region Variable
	private long			m_idx;
	private int				m_no;
	private int				m_skinNo;
	private int				m_type;
	private int				m_cnt;
	private bool			m_bFirst;
	private EResultKind		m_eKind;
	private bool			m_bCreated;
	private Dictionary<int, DragonActionInfo> m_dtAction;
	#endregion

	#region Properties
	public EResultKind ResultKind
	{
		get { return m_eKind; }
	}

	/// <summary>
	/// The count the result shows: the spirits of a duplicate dragon, otherwise the reply's cnt.
	/// </summary>
	public int Count
	{
		get { return m_cnt; }
	}
	#endregion

	#region MonoBehaviour
	protected override void OnDisable()
	{
		base.OnDisable();

		UIHelper.SetActive(goSREffect, false);
	}
	#endregion

	#region public method
	/// <summary>
	/// Takes the hatch reply: idx is the dragon's index (0 when the reply had none), no the dragon
	/// number, animal number or item number, skinNo the dragon's skin, type what was hatched, cnt
	/// the count and isFirst 1 for a dragon the user hadn't had before. The result is applied to the
	/// user here: a skin already owned turns into spirits of the dragon's attribute (the rarity's
	/// spirit count); a new dragon or skin is added to the dragons; an item goes into storage. An
	/// animal comes with the server's own animal center update, so nothing is applied for it.
	/// </summary>
	public void SetInfo(long idx, int no, int skinNo, int type = 1, int cnt = 1, int isFirst = 1)
	{
		m_idx = idx;
		m_no = no;
		m_skinNo = skinNo;
		m_type = type;
		m_cnt = cnt;
		m_bFirst = isFirst == 1;
		m_bCreated = false;
		m_dtAction = null;

		UIHelper.SetActive(goResult, false);
		UIHelper.SetActive(goSREffect, false);

		switch (type)
		{
			case TYPE_ANIMAL:
				m_eKind = EResultKind.Animal;
				break;

			case TYPE_DRAGON:
				if (SingletoneObject<DragonController>.Instance.IsVaildSkin(no, skinNo))
				{
					// 중복 드래곤 : 정령으로 지급
					m_eKind = EResultKind.Spirit;
					CfgDragonSkin cfgSkin = CfgDragonSkin.Get(skinNo);
					CfgDragon cfgDragon = CfgDragon.Get(no);
					m_cnt = CfgRarity.GetSpiritCount(null == cfgSkin ? 1 : cfgSkin.rarity);
					if (null != cfgDragon)
					{
						SingletoneObject<UserManager>.Instance.IncreaseSpirit(cfgDragon.attribute, m_cnt);
					}
				}
				else
				{
					m_eKind = EResultKind.Dragon;
					// A reply without dIdx can't name the new dragon, so nothing is added for it.
					if (idx > 0)
					{
						SingletoneObject<DragonController>.Instance.AddDragon(idx, no, skinNo);
					}
				}
				break;

			default:
				m_eKind = EResultKind.Item;
				// The server has stored the item already; the local storage may go over its limit
				// the same way.
				SingletoneObject<UserManager>.Instance.AddItem(no, cnt, true);
				break;
		}
	}

	/// <summary>
	/// Gives the hatched dragon the actions the reply carried. They are kept and given again when
	/// the dragon appears later.
	/// </summary>
	public void setAction(Dictionary<int, DragonActionInfo> action)
	{
		m_dtAction = action;
		ApplyAction();
	}

	/// <summary>
	/// Draws the result set by SetInfo and plays its sound.
	/// </summary>
	public void CreateObj()
	{
		m_bCreated = true;
		ApplyAction();

		UIHelper.SetActive(goResult, true);
		UIHelper.SetActive(goNew, m_eKind == EResultKind.Dragon && m_bFirst);

		imgRibbon.sprite = GameHelper.getEggOpenResultTitle((int)m_eKind);

		switch (m_eKind)
		{
			case EResultKind.Dragon:		CreateDragon();		break;
			case EResultKind.Animal:		CreateAnimal();		break;
			case EResultKind.Spirit:		CreateSpirit();		break;
			case EResultKind.Item:			CreateItem();		break;
		}
	}

	/// <summary>
	/// Card effect of a super rare dragon (numbers 6001 to 6999).
	/// </summary>
	public void StartSREff()
	{
		UIHelper.SetActive(goSREffect, true);
		SoundManager.Play(ESoundEffect.HATCH_DRAGON_HIGH);
	}
	#endregion

	#region private method
	private void ApplyAction()
	{
		if (null == m_dtAction || m_idx <= 0)
			return;

		DragonInfo dragonInfo = SingletoneObject<DragonController>.Instance.GetDragonInfo(m_idx);
		if (null != dragonInfo)
		{
			dragonInfo.action = m_dtAction;
		}
	}

	private void CreateDragon()
	{
		CfgDragon cfgDragon = CfgDragon.Get(m_no);
		CfgDragonSkin cfgSkin = CfgDragonSkin.Get(m_skinNo);
		int nRarity = null == cfgSkin ? 1 : cfgSkin.rarity;

		string prefix = null == cfgSkin ? string.Empty : Localize.GetValue(cfgSkin.text_id_prefix, false);
		string name = null == cfgDragon ? string.Empty : cfgDragon.LocalizeName;
		txtName.text = string.IsNullOrEmpty(prefix) ? name : string.Format("{0} {1}", prefix, name);

		UIHelper.SetActive(imgRarity, true);
		imgRarity.sprite = GameHelper.GetDragonRaritySprite(nRarity);
		UIHelper.SetActive(imgIcon, false);
		UIHelper.SetActive(txtCount, false);

		SetSpine(GameHelper.GetDragonSpine(m_no), GameHelper.GetDragonSkinName(m_no, nRarity, m_skinNo), "cheer_f", "idle_f");

		SoundManager.Play(ESoundEffect.HATCH_DRAGON);
	}

	private void CreateAnimal()
	{
		CfgAnimal cfgAnimal = CfgAnimal.Get(m_no);
		txtName.text = null == cfgAnimal ? string.Empty : cfgAnimal.LocalizeName;

		UIHelper.SetActive(imgRarity, false);
		UIHelper.SetActive(imgIcon, false);
		SetCount(m_cnt);

		// Animal skins are named by their animal number.
		SetSpine(null == cfgAnimal ? null : GameHelper.GetAnimalSpine(cfgAnimal.group_no), m_no.ToString(), "special_f", null);

		SoundManager.Play(ESoundEffect.HATCH_ANIMAL);
	}

	private void CreateSpirit()
	{
		CfgDragon cfgDragon = CfgDragon.Get(m_no);
		int nAttribute = null == cfgDragon ? 0 : cfgDragon.attribute;

		txtName.text = GameHelper.GetSpiritAttributeString(nAttribute);

		UIHelper.SetActive(imgRarity, false);
		UIHelper.SetActive(spineResult, false);
		UIHelper.SetActive(imgIcon, true);
		imgIcon.sprite = GameHelper.GetSpiritIcon(nAttribute);
		SetCount(m_cnt);

		SoundManager.Play(ESoundEffect.HATCH_ESSENCE);
	}

	private void CreateItem()
	{
		CfgProduct cfgProduct = CfgProduct.Get(m_no);
		txtName.text = null == cfgProduct ? Localize.GetValue("ITEM_{0}", m_no) : cfgProduct.LocalizeName;

		UIHelper.SetActive(imgRarity, false);
		UIHelper.SetActive(spineResult, false);
		UIHelper.SetActive(imgIcon, true);
		imgIcon.sprite = GameHelper.GetItemSprite(m_no);
		SetCount(m_cnt);

		SoundManager.Play(ESoundEffect.HATCH_ESSENCE);
	}

	private void SetCount(int count)
	{
		UIHelper.SetActive(txtCount, count > 0);
		txtCount.text = string.Format("X{0}", count);
	}

	/// <summary>
	/// Shows the skeleton with the given skin and plays the first animation, then loops the second
	/// one (or loops the first when there is no second).
	/// </summary>
	private void SetSpine(SkeletonDataAsset skeletonDataAsset, string skinName, string animation, string nextAnimation)
	{
		UIHelper.SetActive(spineResult, true);

		spineResult.skeletonDataAsset = skeletonDataAsset;
		spineResult.initialSkinName = skinName;
		spineResult.Initialize(true);

		if (null == spineResult.AnimationState)
			return;

		if (string.IsNullOrEmpty(nextAnimation))
		{
			spineResult.AnimationState.SetAnimation(0, animation, true);
		}
		else
		{
			spineResult.AnimationState.SetAnimation(0, animation, false);
			spineResult.AnimationState.AddAnimation(0, nextAnimation, true, 0f);
		}
	}
	#endregion

	#region 버튼 이벤트
	/// <summary>
	/// Ignored until the result is drawn. Closing lets an open hatchery get ready for the next egg.
	/// </summary>
	public override void OnButtonOK()
	{
		if (!m_bCreated)
			return;

		base.OnButtonOK();
		Hide();

		UIDragonSummon uiDragonSummon = SingletoneObject<UIManager>.Instance.GetUI<UIDragonSummon>();
		if (null != uiDragonSummon && SingletoneObject<UIManager>.Instance.IsOpenUI<UIDragonSummon>())
		{
			uiDragonSummon.ClickResultEnd(false);
		}
	}

	public override void OnButtonClose()
	{
		OnButtonOK();
	}

	public override void OnButtonEscape()
	{
		OnButtonOK();
	}
	#endregion
}
