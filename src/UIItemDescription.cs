/*
 * Popup describing the UIItem that opened it: a head with the name and optional production time, a
 * body with content text and required material slots, and a tail with the owned count or the
 * required level. SetDescription stores the target, fills each section from its flags and item
 * number, toggles section visibility, positions the popup beside the target and resizes the
 * divider lines. Update keeps the popup next to the target every frame, and OnDisable drops the
 * target and config. It becomes transparent on enable and turns opaque on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[UIAttribute(Type = typeof(UIItemDescription), UniqueID = "UIItemDescription", PrefabPath = "Depth3/UIItemDescription", ParentType = new System.Type[]{typeof(UIBehaviour)})]
[ExecuteInEditMode]
public class UIItemDescription : UIBehaviour
{
	#region Cache
	private CfgProduct cfg;
	private UIItem targetUIItem;
	#endregion

	#region Component
	[Header("[Default]")]
	public CanvasGroup canvasGroup;

	[Header("[HEAD]")]
	public RectTransform rtHead;
	public Text txtItemName;
	public GameObject goTime;
	public Text txtTime;

	[Header("[BODY]")]
	[Space(10)]
	public RectTransform rtBody;
	public RectTransform rtBodyLine;
	public TextImg txtContent;
	public RectTransform rtRequireItem;
	public Image[] ImgRequireItems;
	public Text[] txtRequireItems;

	[Header("[TAIL]")]
	[Space(10)]
	public RectTransform rtTail;
	public RectTransform rtTailLine;
	public Text txtRemainCount;
	#endregion

	#region [Property]
	// These read straight from the target UIItem, so they are valid only between SetDescription
	// and OnDisable.
	public int ItemNo 					{get{return targetUIItem.ItemNo;}}
	public bool ShowProductionTime		{get{return targetUIItem.showDesTime;}}
	public bool ShowContent			{get{return !string.IsNullOrEmpty(targetUIItem.showDesContent);}}
	public bool ShowRequireItem		{get{return targetUIItem.showDesRequireItem;}}
	public bool ShowRemainCount		{get{return targetUIItem.showDesRemainCount;}}
	public string ContentValue			{get{return targetUIItem.showDesContent;}}
	#endregion

	#region [UnityCallBack]
	protected override void OnEnable()
	{
		base.OnEnable();
		// Kept invisible until the first Update has positioned it.
		canvasGroup.alpha = 0;
		ResizeDescription();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Cleared because cfg is reassigned only for item numbers above 14; otherwise a lower item
		// would reuse the previous item's time and level.
		this.cfg = null;
		targetUIItem = null;
	}

	void Update()
	{
		if(null != targetUIItem)
			UIHelper.SetNearTargetPosition(gameObject, targetUIItem.gameObject, 25.0f);

		if(canvasGroup.alpha==0) canvasGroup.alpha = 1;
	}

    void OnRectTransformDimensionsChange()
    {
        ResizeDescription();
    }
	#endregion

	#region [Description]
	public void SetDescription(UIItem uiItem)
	{
		targetUIItem = uiItem;

		string strCount = string.Empty;
		if(ItemNo > 14)
		{
			cfg = CfgProduct.Get(ItemNo);
			// Example: product_cnt 3 gives "Name x3"; a product_cnt of 1 adds nothing.
			strCount = 1 < cfg.product_cnt ? string.Format(" x{0}", cfg.product_cnt) : string.Empty;
			txtItemName.text = string.Format("{0}{1}", cfg.LocalizeName, strCount); 
		}
		else
		{
			// Lower item numbers use the localized ITEM_ key, and strCount stays empty.
			txtItemName.text = string.Format("{0}{1}", Localize.GetValue("ITEM_{0}", ItemNo), strCount);
		}

		SetProductionTime();
		SetContent();
		SetRequireItem();
		SetRemainCount();

		// The body shows if it has content text or materials; the tail shows only for the remain
		// count.
		UIHelper.SetActive(rtBody, ShowContent || ShowRequireItem);
		UIHelper.SetActive(rtBodyLine, ShowContent || ShowRequireItem);
		UIHelper.SetActive(rtTail, ShowRemainCount);
		UIHelper.SetActive(rtTailLine, ShowRemainCount);

		if(null != targetUIItem)
			UIHelper.SetNearTargetPosition(gameObject, targetUIItem.gameObject, 25.0f);

		ResizeDescription();
	}

	void SetProductionTime()
	{
		// Time appears only when it is requested, a config is loaded and m_time is positive.
		if(ShowProductionTime &&  null != cfg && 0 < cfg.m_time)
		{
			goTime.SetActive(true); 
			UIHelper.SetActive(txtTime, true);
			txtTime.text = string.Format("{0}", CommonHelper.ConvertTimeToString(cfg.m_time));
		}
		else
		{
			goTime.SetActive(false); 
			UIHelper.SetActive(txtTime, false);
		}
	}

	void SetContent()
	{
		if(false == ShowContent)
		{
			UIHelper.SetActive(txtContent, false);
			return;
		}

		txtContent.text = ContentValue;
		UIHelper.SetActive(txtContent, true);
	}

	void SetRequireItem()
	{
		UIHelper.SetActive(rtRequireItem, ShowRequireItem);

		if(false == ShowRequireItem)
			return;
		
		// Set Active False for Fill Data
		for(int i =0; i < ImgRequireItems.Length; i++)
			UIHelper.SetActive(ImgRequireItems[i].transform.parent, false);

		//얼마나 많은 재료가 필요한지 얻어온다
		Dictionary<int, int> dicProductMaterial = CfgProductMaterial.GetNeedProduct(ItemNo);

		if(dicProductMaterial.Count == 0)
			return;

		// Slots are filled from index 0 in dictionary order, so the filled slots are always
		// contiguous.
		int slot = 0;
		foreach (KeyValuePair<int, int> kvp in dicProductMaterial)
		{
			ImgRequireItems[slot].sprite = GameHelper.GetItemSprite(kvp.Key);
			txtRequireItems[slot].text = string.Format("{0}/{1}", SingletoneObject<UserManager>.Instance.GetItemCount(kvp.Key), kvp.Value);
			// Example: owning 2 with 4 needed shows "2/4" in color 105; owning 4 or more uses
			// color 103.
			if(SingletoneObject<UserManager>.Instance.GetItemCount(kvp.Key) - kvp.Value < 0)
				txtRequireItems[slot].color = CommonHelper.NumberToColor(105);
			else
				txtRequireItems[slot].color = CommonHelper.NumberToColor(103);

			UIHelper.SetActive(txtRequireItems[slot], true);
			UIHelper.SetActive(ImgRequireItems[slot], true);
			UIHelper.SetActive(ImgRequireItems[slot].transform.parent, true);
			slot ++;
		}

		//가운데 놈 한놈 남을 때 레이아웃  이상해짐
		if(UIHelper.IsActiveSelf(ImgRequireItems[2].transform.parent) && (false == UIHelper.IsActiveSelf(ImgRequireItems[3].transform.parent)))
		{
			// With exactly three materials, the fourth container is turned on with its image and
			// text hidden, leaving an empty placeholder.
			UIHelper.SetActive(ImgRequireItems[3].transform.parent, true);
			UIHelper.SetActive(txtRequireItems[3], false);
			UIHelper.SetActive(ImgRequireItems[3], false);
		}
	}

	void SetRemainCount()
	{
		UIHelper.SetActive(txtRemainCount, ShowRemainCount);

		if(false == ShowRemainCount)
			return;
		
		// With no config, only the owned count is shown.
		if(null == cfg)
		{
			txtRemainCount.text = Localize.GetValueFormat("TXT_FORMAT_HAVECOUNT", SingletoneObject<UserManager>.Instance.GetItemCount(ItemNo));
			return;
		}

		// With a config, the owned count is shown once the user reaches open_lv; below that level,
		// the required level is shown.
		if(UserManager.USER.lv >= cfg.open_lv)
		{
			txtRemainCount.text = Localize.GetValueFormat("TXT_FORMAT_HAVECOUNT", SingletoneObject<UserManager>.Instance.GetItemCount(ItemNo));
		}
		else
		{
			txtRemainCount.text = string.Format(Localize.GetValue("TXT_FORMAT_NEEDLEVEL", false), cfg.open_lv);
		}
	}

    private void ResizeDescription()
    {
		float fWidth = rtHead.sizeDelta.x;
		if(fWidth < rtBody.sizeDelta.x)
		{
			fWidth = rtBody.sizeDelta.x;
		}
		if (fWidth < rtTail.sizeDelta.x)
		{
			fWidth = rtTail.sizeDelta.x;
		}

		rtBodyLine.sizeDelta = new Vector2(fWidth - 10, rtBodyLine.sizeDelta.y);
		rtTailLine.sizeDelta = new Vector2(fWidth - 10, rtTailLine.sizeDelta.y);
    }
	#endregion
}
