/*
 * Shows one item slot: an icon with outline, an owned or owned/required count, optional grayscale
 * for items above the user's level, and a description popup while pressed. A scroller fills it
 * through OnSetting, which copies the UIItemInfo flags and then calls ItemImageable, SetItem and
 * ShowCount in that order. SetItem clears the description flags and the stored required count, so
 * any caller that wants them must set them after SetItem. Pointer down opens a UIItemDescription
 * popup and starts the scale tween; pointer up and OnDisable close the popup and reset the scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using uTools;

[ExecuteInEditMode]
public class UIItem : MonoBehaviour, IReuseableScrollerElement
{
	#region Cache
	/// <summary>
	/// Filled lazily by the rectTransform property.
	/// </summary>
	private RectTransform _rectTransform;
	private CfgProduct cfg;		//[cfg.open_lv/cfg.cash_price/cfg.product_cnt]
	/// <summary>
	/// The popup opened for this slot; it is non-null only between SetDescription(true) and the
	/// next close.
	/// </summary>
	private UIItemDescription uiDescription;
	private int itemNo;
	/// <summary>
	/// Set by ShowCount and reset to 0 by SetItem; Refresh uses a positive value to choose the
	/// owned/required format.
	/// </summary>
	private int requireCount;
	/// <summary>
	/// Count font size divided by slot width, captured by InitFontRatio; zero means it has not been
	/// captured yet.
	/// </summary>
	private float fontRatio;
	#endregion

	#region Component
	public Text txtCount;
	public Text txtRequireCount;
	public Image imgItem;
	public Image imgOutLine;
	public UIButton buttonItem;
	public bool bAutoResize = false;
	public uTweenScale tweenScale;
	public bool bUseTweenScale = false;
	/// <summary>
	/// Cleared whenever CheckRequireLevelGrayScale is assigned; SetItem checks it before installing
	/// or clearing grayscale materials.
	/// </summary>
	bool InitGrayScale;
	bool checkRequireLevelGrayScale = false;
	public Graphic[] gpGrayScale;
	#endregion

	#region [Description Info]
	[Header("[Description Info]")]

	[Header("[HEAD]")]
	public bool showDesTime = false;

	[Header("[BODY]")]
	public string showDesContent = string.Empty;
	public bool showDesRequireItem = false;
	public UIItemInfo itemInfo;

	[Header("[TAIL]")]
	public bool showDesRemainCount = true;
	#endregion

	#region [Property]
	public int ItemNo				{get{return itemNo;}}
	public int ItemCount			{get{return SingletoneObject<UserManager>.Instance.GetItemCount(itemNo);}}
	public CfgProduct cfgProduct	{get{return cfg;}}
	public RectTransform rectTransform{get{if (null == _rectTransform) _rectTransform = GetComponent<RectTransform>(); return _rectTransform;}}
	public Vector2 sizeDelta		{get{return rectTransform.sizeDelta;} set{rectTransform.sizeDelta = value;}}
	public bool RaycastTarget		{get{return imgItem.raycastTarget;}	set{imgItem.raycastTarget = value;}}
	/// <summary>
	/// True when at least one description section would have content, so the popup is never opened
	/// empty.
	/// </summary>
	public bool ShowDescription		{get{return showDesTime||!string.IsNullOrEmpty(showDesContent)||this.showDesRequireItem||showDesRemainCount;}}
	public bool IsLowLevel			{get{return UserManager.USER.lv < cfg.open_lv;}}
	/// <summary>
	/// Assigning this resets InitGrayScale, so the next SetItem sets up the materials again.
	/// </summary>
	public bool CheckRequireLevelGrayScale {get { return checkRequireLevelGrayScale; } set { checkRequireLevelGrayScale = value; InitGrayScale = false; } }
	#endregion

	#region [UnityCallBack]
	void Awake()									
	{
		if (null == rectTransform) _rectTransform = GetComponent<RectTransform>();
		InitFontRatio();										
	}

	void OnEnable()
	{
		// Keeps the scale tween idle until OnPointerDown enables it.
		if(tweenScale != null)
		{
			tweenScale.enabled = false;
		}
	}

	void OnDisable()
	{
		// Closes any open popup so it does not outlive the slot.
		SetDescription(false);
		if(bUseTweenScale)
		{
			tweenScale.enabled=false;
			transform.localScale = Vector3.one;
		}
	}

	void OnRectTransformDimensionsChange()
	{
        if(bAutoResize)
        {
            // Captures the ratio here when a resize arrives before it has been set.
            if (0 == fontRatio) InitFontRatio();
            imgOutLine.rectTransform.sizeDelta = rectTransform.sizeDelta;
            // Example: a font of 30 captured at width 100 gives ratio 0.3; resizing to width 85
            // gives (int)25.5 + 1 = 26.
            txtCount.fontSize = (int)(rectTransform.sizeDelta.x * fontRatio) + 1;
            txtRequireCount.fontSize = txtCount.fontSize;
        }
	}

	void InitFontRatio()
	{
		// Forces a square using the larger side, e.g. 100x80 becomes 100x100, then ratio = font
		// size / 100.
		float compareSize = rectTransform.sizeDelta.x > rectTransform.sizeDelta.y ? rectTransform.sizeDelta.x: rectTransform.sizeDelta.y;
		if(rectTransform.sizeDelta.x != rectTransform.sizeDelta.y)
		{
			rectTransform.sizeDelta = new Vector2(compareSize, compareSize);
		}

		float fontSize = txtCount.fontSize;
		fontRatio = fontSize / compareSize;
	}

	public void OnSetting(object obj)
	{
		itemInfo = (UIItemInfo)obj;
		imgOutLine.enabled = itemInfo.useOutline;
		bUseTweenScale = itemInfo.useTweenScale;
		// Goes through the property so InitGrayScale is reset as well.
		CheckRequireLevelGrayScale = itemInfo.checkRequireLevelGrayScale;
		
		ItemImageable(true);
		SetItem(itemInfo.ItemNo);
		// Must follow SetItem, which hides both counts and zeroes requireCount.
		ShowCount(itemInfo.showCount, itemInfo.itemRequireCount);
		
		// Copied after SetItem because SetItem clears these flags.
		showDesTime = itemInfo.showDesTime;
		showDesContent = itemInfo.showDesContent;
		showDesRequireItem = itemInfo.showDesRequireItem;
		showDesRemainCount = itemInfo.showDesRemainCount;
		
		buttonItem.useScaleAnimation = false;
		buttonItem.DownScaleTo = Vector3.one * 1.2f;
		buttonItem.UpScaleFrom = buttonItem.DownScaleTo;
	}
	#endregion

	#region [CreateEtc]
	public static UIItem Create(GameObject goParent)
	{
		GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Parts/UIItem");

		// Returns null when the prefab cannot be loaded, so callers must check the result.
		if (null == goPrefab) return null;

		GameObject goSlot = GameObject.Instantiate(goPrefab) as GameObject;
		UIHelper.SetParent(goSlot, goParent);
		UIItem uiItem = goSlot.GetComponent<UIItem>();

		return uiItem;
	}

	public void SetItem(int itemNo, int? itemRequireCount = null)
	{
		this.itemNo = itemNo;

		// Only item numbers above 14 load a config; lower numbers keep whatever cfg held before.
		if(itemNo > 14)
			cfg = CfgProduct.Get(itemNo);

		Sprite spriteItem = GameHelper.GetItemSprite(itemNo);
		if (null != spriteItem)
			{
				// Both images get the same sprite; if no sprite is found, the previous one stays.
				imgOutLine.sprite = imgItem.sprite = spriteItem;
			}

		showDesTime = false;
		showDesRequireItem = false;
		showDesRemainCount = false;
		showDesContent = string.Empty;
		requireCount = 0;

		ShowCount(false);

		// Grayscale amount is 1 when the user's level is below cfg.open_lv and 0 otherwise;
		// materials are installed first only while InitGrayScale is false.
		if(CheckRequireLevelGrayScale)
		{
			if (false == this.InitGrayScale)
				GameHelper.SetGrayScaleChild(this.gpGrayScale);

			for(int i =0; i < gpGrayScale.Length; i++)
			{
				if(IsLowLevel)
					gpGrayScale[i].material.SetFloat("_GrayscaleAmount", 1.0f);
				else
					gpGrayScale[i].material.SetFloat("_GrayscaleAmount", 0.0f);
			}
		}
		else
		{
			// Without the level check, materials are reset to null, restoring the default
			// material.
			if (false == this.InitGrayScale)
				for(int i =0; i < gpGrayScale.Length; i++)
					gpGrayScale[i].material = null;
		}
	}

	public void SetItemSize(Vector2 ImageSize)
	{
		sizeDelta = ImageSize;
	}

	public void ShowCount(bool value, int? itemRequireCount = null)
	{
		// At most one text is shown: txtCount when no required count is given, txtRequireCount
		// when one is; both are hidden when value is false.
		UIHelper.SetActive(this.txtCount, value && itemRequireCount==null);
		UIHelper.SetActive(this.txtRequireCount, value && itemRequireCount != null);

		if(value)
		{
			if(itemRequireCount != null)
			{
				requireCount = itemRequireCount.Value;
				// Example: owning 3 with 5 required shows "3/5".
				txtRequireCount.text = string.Format("{0}/{1}", SingletoneObject<UserManager>.Instance.GetItemCount(itemNo), requireCount);
			}
			else
			{
				txtCount.text = string.Format("x{0}", SingletoneObject<UserManager>.Instance.GetItemCount(itemNo));
			}
		}
	} 

	public void SetDescription(bool value = true)
	{
		// A request to show with no content falls through to the close branch.
		if(value && ShowDescription)
		{
			uiDescription = SingletoneObject<UIManager>.Instance.Show<UIItemDescription>();
			// Passes this slot so the popup can read its flags and follow its position.
			uiDescription.SetDescription(this);
		}
		else
		{
			if(null != uiDescription)
			{
				uiDescription.Hide();
				uiDescription= null;
			}
		}
	}

	public void ItemImageable(bool value)
	{
		imgItem.enabled 	= value;
		txtCount.enabled	= value;
		txtRequireCount.enabled= value;
		// The outline is shown only when no info is set or the info asks for it.
		imgOutLine.enabled	= value && (null == itemInfo || itemInfo.useOutline);
		imgOutLine.GetComponent<CircleOutline>().enabled = value;
		imgOutLine.GetComponent<uTools.uTweenScale>().enabled = false;
		imgOutLine.transform.localScale = Vector3.one;
		
		SetDescription(false);

		if(bUseTweenScale)
		{
			tweenScale.enabled=false;
			transform.localScale = Vector3.one;
		}
	}

	public void Refresh()
	{
		// Example: requireCount 5 with 3 owned shows "3/5"; with requireCount 0, txtCount shows
		// "x3".
		if (requireCount > 0)
			txtRequireCount.text = string.Format("{0}/{1}", SingletoneObject<UserManager>.Instance.GetItemCount(itemNo), requireCount);
		else
			txtCount.text = string.Format("x{0}", SingletoneObject<UserManager>.Instance.GetItemCount(itemNo));
	}
	#endregion

	#region [SCROLLER]
	public void OnPointerDown()
	{
		if (null != itemInfo && null != itemInfo.PointDownCallBack)
		{
			// The callback runs before the multi-touch flag is set.
			itemInfo.PointDownCallBack(this);
			TouchManager.IsMultiTouchConfirmState = true;
		}

		if(ShowDescription) SetDescription(true);
		if(bUseTweenScale)
		{
			// Low-level items under the level check skip the press tween, but the popup has
			// already opened.
			if(CheckRequireLevelGrayScale && IsLowLevel)
				return;
			tweenScale.enabled=true;
		}
	}

	public void OnPointerUp()
	{
		if(ShowDescription) SetDescription(false);
		if(bUseTweenScale) 
		{
			tweenScale.enabled=false;
			transform.localScale = Vector3.one;
		}
	}
	#endregion
}
