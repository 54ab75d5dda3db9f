/*
 * Field building panel: the player picks a product from a horizontal item strip and drags it onto
 * the map to plant it, or uses a harvest button once the crop is done. SetData reads the first
 * queue entry of the building. With no product it fills the strip through CreateItem and shows the
 * productions panel; once growth is complete it swaps to the harvest panel. The swap is tweened on
 * later calls and set directly on the first call after enabling. TouchManager callbacks,
 * registered in OnEnable and removed in OnDisable, turn the item chosen in SelectFieldItem into a
 * plant-mode drag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

[UIAttribute(Type = typeof(UIField), UniqueID = "UIField", PrefabPath = "Depth2/UIField/UIField", UseDim = false, IsObjectUI = true, IsMovable = true, OverlapType = EUIOverlapType.UNIQUE_UPDATE)]
public class UIField : UIObjectBehaviour, ITouchEvent
{
	#region    local members
	/// <summary>
	/// Products for this building, filled in SetData; CreateItem and SetScrollSize read it, so
	/// SetData must have run before them.
	/// </summary>
	List<CfgProduct> ltProduct = null;
	/// <summary>
	/// First entry of the building queue; a pNo of 0 means nothing is growing.
	/// </summary>
	Product product = null;
    
	#endregion

	#region UI Components
	/// <summary>
	/// Item the pointer went down on, set by SelectFieldItem and cleared on touch end, cancel and
	/// OnDisable; while it is non-null, OnTouchMoved checks for a drag.
	/// </summary>
	private UIItem uiSelectedItem;
	private GridLayoutGroup UIItemGrid;
	private ScrollRect m_ScrollRect;
	private RectTransform ScrollBG;
	#endregion

	#region unity messages

	void Awake()
	{
		// The prefab is loaded only when no preset is assigned, so a preset set on the scroller is
		// kept.
		if(m_ReuseableScroller.itemPreset == null)
		{
            GameObject obj = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Parts/UIItem");
			m_ReuseableScroller.itemPreset = obj;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		uiHarvest.DownScaleTo = Vector3.one * 1.1f;
		uiHarvest.UpScaleFrom = uiHarvest.DownScaleTo;
		// Both tweens start disabled; SetData sets their from, to and easing and enables them only
		// when the panel has to switch.
		tweenComplete.duration = 0.2f;
		tweenComplete.enabled = false;
		tweenProductions.duration = 0.2f;
		tweenProductions.enabled = false;

		if(m_ScrollRect == null)
		{
			m_ScrollRect = m_ReuseableScroller.GetComponent<ScrollRect>();
		}

		// ScrollBG is the productions panel's RectTransform, which SetScrollSize widens to fit the
		// item count.
		ScrollBG = tweenProductions.GetComponent<RectTransform>();

		TouchManager.AddListenerTouchEvent(this);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Scales are reset so a tween stopped midway does not leave a shrunken panel when the UI
		// opens again.
		tweenComplete.transform.localScale = Vector3.one;
		tweenProductions.transform.localScale = Vector3.one;
		// Clearing isUIUpdate makes the next SetData set the panels directly instead of tweening
		// them.
		isUIUpdate = false;
		uiSelectedItem = null;
		TouchManager.RemoveListenerTouchEvent(this);
	}

	#endregion

	/// <summary>
	/// False until the first SetData after enabling; it chooses between an instant and a tweened
	/// panel swap.
	/// </summary>
	bool isUIUpdate = false;

	public uTweenScale tweenComplete;
	public uTweenScale tweenProductions;
	public ReuseableScroller m_ReuseableScroller;
	public UIButton uiHarvest;
	public GameObject m_Arrow;
	private void CreateItem()
	{
		// The background is sized first; the scroller is then emptied, refilled with one entry per
		// product, refreshed and focused on index 0.
		SetScrollSize();
		m_ReuseableScroller.FocusIndex(0);
		m_ReuseableScroller.Clear();
        for (int i = 0; i < ltProduct.Count; i++)
        {
			UIItemInfo info = new UIItemInfo();
			info.index = i;
			info.ItemNo = ltProduct[i].no;
			info.isSelect = false;
			info.useOutline = true;
			info.useTweenScale = true;
			info.checkRequireLevelGrayScale = true;
			// A pointer down on any entry makes that entry the selected item.
			info.PointDownCallBack = (UIItem obj) => { SelectFieldItem(obj); };
			m_ReuseableScroller.Add(info);
        }
		m_ReuseableScroller.OnUpdateScroll();
		m_ReuseableScroller.FocusIndex(0);
		// Tutorial steps 55 to 60 unlock entry 0, which exists only after the scroller has been
		// filled, so the tutorial update runs after filling.
		TutorialSequenceUpdate();
	}

	private void SetScrollSize()
	{
		int cnt = ltProduct.Count;
		RectMask2D mask = m_ScrollRect.GetComponent<RectMask2D>();
		mask.enabled = false;
		m_Arrow.SetActive(false);
		// At most 7 slots widen the background: 3 products give 3*120+75 = 435, while 10 products
		// stay at 7*120+75 = 915 and enable the mask and arrow for the rest.
		if( cnt > 7f )
		{
			cnt = 7;
			mask.enabled = true;
			m_Arrow.SetActive(true);
		}
		ScrollBG.sizeDelta = new Vector2(cnt * 120 + 75, ScrollBG.sizeDelta.y);
	}

	public void SelectFieldItem(UIItem _UIItem)
	{
		// Selection is ignored while isPlayingDefaultAnimation is set.
		if(isPlayingDefaultAnimation)
			return;

		CfgProduct cfg = CfgProduct.Get(_UIItem.ItemNo);
		uiSelectedItem = _UIItem;
		uiSelectedItem.SetItem(cfg.no);

		// Items flagged IsLowLevel get no price line, and OnTouchMovedProduct also refuses to drag
		// them.
		if(uiSelectedItem.IsLowLevel)
		{
			uiSelectedItem.showDesTime = false;
		}
		else
		{
			uiSelectedItem.showDesTime = true;
			string priceDes = null;
			// A zero buy price shows the localized free text; otherwise a rich-text coin icon tag
			// followed by the price.
			if(_UIItem.cfgProduct.buy_price == 0)
			{
				priceDes = Localize.GetValue("TXT_FREE");
			}else
				priceDes = string.Format("<atlas=UI/Depth3/Depth3 sprite=icon_coin30 width=25 height=25> {0}", _UIItem.cfgProduct.buy_price);
			uiSelectedItem.showDesContent = priceDes;
		}
		uiSelectedItem.showDesRemainCount = true;

		SoundManager.Play(ESoundEffect.FIELD_DRAG);
	}

	public override void SetData(MapBuilding mapBuilding)
	{
		base.SetData(mapBuilding);

		// Only the first queue slot drives the panel.
		if(BuildingInfo.qu != null)
			product = BuildingInfo.qu[0];

		//재배중이지않을 때.
		if(product.pNo == 0)
		{
			// Already shown since enabling: the complete panel shrinks from 1 to 0 and hides
			// itself, clearing its finish event so it runs once, and the productions panel grows
			// from 0 to 1 only if it was hidden.
			if(isUIUpdate)
			{
				if(UIHelper.IsActiveSelf(tweenComplete))
				{
					tweenComplete.from = Vector3.one;
					tweenComplete.to = Vector3.zero;
					tweenComplete.easeType = EaseType.easeInSine;
					tweenComplete.gameObject.SetActive(true);
					tweenComplete.AddFinishedEvent(() => 
					{ 
						UIHelper.SetActive(tweenComplete, false);
						tweenComplete.ClearFinishedEvent();
					});
					tweenComplete.enabled = true;
				}

				if(!UIHelper.IsActiveSelf(tweenProductions))
				{
					tweenProductions.from = Vector3.zero;
					tweenProductions.to = Vector3.one;
					tweenProductions.easeType = EaseType.easeOutSine;
					tweenProductions.gameObject.SetActive(true);
					tweenProductions.enabled = true;
				}
			}
			else
			{
				isUIUpdate = true;

				UIHelper.SetActive(tweenComplete, false);
				UIHelper.SetActive(tweenProductions, true);
			}

			// Scrolling stays off while the list is rebuilt and the open tween plays; it is turned
			// back on when m_TweenScale finishes, and only with more than 7 items, the same limit
			// SetScrollSize uses for the mask.
			m_ScrollRect.enabled = false;
			ltProduct = CfgBuildProduct.GetProductList(BuildingInfo.bNo, true);
			CreateItem();

			m_TweenScale.AddFinishedEvent(() =>
			{
				if(m_ReuseableScroller.Count > 7f)
				{
					m_ScrollRect.enabled = true;
				}
			});
		}
		//재배 완료.
		else if(GameHelper.GetRemainRate(product.rt, product.et) >= 1f)
		{
			UIHelper.SetActive(uiHarvest, true);

			if(isUIUpdate)
			{
				if(!UIHelper.IsActiveSelf(tweenComplete))
				{
					tweenComplete.from = Vector3.zero;
					tweenComplete.to = Vector3.one;
					tweenComplete.easeType = EaseType.easeOutSine;
					tweenComplete.gameObject.SetActive(true);
					tweenComplete.enabled = true;
				}

				if(UIHelper.IsActiveSelf(tweenProductions))
				{
					tweenProductions.from = Vector3.one;
					tweenProductions.to = Vector3.zero;
					tweenProductions.easeType = EaseType.easeInSine;
					tweenProductions.gameObject.SetActive(true);
					tweenProductions.AddFinishedEvent(() => 
					{ 
						UIHelper.SetActive(tweenProductions, false); 
						tweenProductions.ClearFinishedEvent(); 
					});

					tweenProductions.enabled = true;
				}
			}
			else
			{
				isUIUpdate = true;

				UIHelper.SetActive(tweenComplete, true);
				UIHelper.SetActive(tweenProductions, false);
			}
		}
	}

	public Animator animator;
	public GameObject goTutorial;
	/// <summary>
	/// Acts only in tutorial 10000. Steps 43 and 54 start the guide with the Harvest or Plant
	/// trigger, steps 44 to 49 unlock the harvest button, and steps 55 to 60 show and unlock entry
	/// 0 if the scroller has one.
	/// </summary>
	public override void TutorialSequenceUpdate()
	{
		base.TutorialSequenceUpdate();
		if (TutorialManager.TutorialNo != 10000)
			return;
		switch (TutorialManager.TutorialSequence)
		{
			case 43:
				goTutorial.SetActive(true);
				animator.enabled = true;
				animator.SetTrigger("Harvest");
				break;
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
			case 49:
				uiHarvest.isTutorialLockState = false;
				break;
			case 54:
				goTutorial.SetActive(true);
				animator.enabled = true;
				animator.SetTrigger("Plant");
				break;
			case 55:
			case 56:
			case 57:
			case 58:
			case 59:
			case 60:
				if(m_ReuseableScroller.Count > 0)
				{
					UIItem ui = m_ReuseableScroller.GetObject<UIItem>(0);
					ui.ItemImageable(true);
					ui.GetComponentInChildren<UIButton>().isTutorialLockState = false;
				}
				break;
		}
	}

	public void TutorialHarvestStart()
	{
		UIHelper.SetActive(uiHarvest, false);
	}
	/// <summary>
	/// Stops the guide, shows and unlocks the harvest button, then ends the current tutorial
	/// sequence.
	/// </summary>
	public void TutorialHarvestEnd()
	{
		animator.enabled = false;
		goTutorial.SetActive(false);
		UIHelper.SetActive(uiHarvest, true);
		uiHarvest.isTutorialLockState = false;
		SingletoneObject<TutorialManager>.Instance.EndSequence();
	}
	/// <summary>
	/// Entry 0 must exist; its image is hidden until TutorialPlantEnd restores it.
	/// </summary>
	public void TutorialPlantStart()
	{
		UIItem ui = m_ReuseableScroller.GetObject<UIItem>(0);
		ui.ItemImageable(false);
	}
	public void TutorialPlantEnd()
	{
		animator.enabled = false;
		goTutorial.SetActive(false);
		UIItem ui = m_ReuseableScroller.GetObject<UIItem>(0);
		ui.ItemImageable(true);
		ui.GetComponentInChildren<UIButton>().isTutorialLockState = false;
		SingletoneObject<TutorialManager>.Instance.EndSequence();
	}

	/// <summary>
	/// Only starts when no cursor mode is active. An inactive copy of the button on the back canvas
	/// follows the cursor at 1.2 scale while the real button is hidden until the touch ends or is
	/// cancelled.
	/// </summary>
	public void OnButtonDownHarvest()
	{
		if(TouchManager.CursorMode != ECursorMode.NONE)
		   return;
		SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.HARVEST);
		GameObject go = Instantiate(uiHarvest.gameObject);
		UIHelper.SetParentUICanvas(go, EUICanvasType.BACK);
		go.SetActive(false);
		TouchManager.Instance.SetCusorFollowGameObject(go, Vector3.one * 1.2f);

		UIHelper.SetActive(uiHarvest, false);
	}

	#region ITouchEvent
	/// <summary>
	/// When CheckPickItem reports a pick, the strip icon is hidden, scrolling stops and a hidden
	/// 110-size copy follows the cursor in PLANT mode. MapManager.ProductNo records what to plant,
	/// and the new cursor mode stops OnTouchMoved from repeating this during the same drag.
	/// </summary>
	public void OnTouchMovedProduct(Vector3 newPos)
	{
		if(uiSelectedItem.IsLowLevel)
		   return;
		
		bool check = UIHelper.CheckPickItem(80, 80, newPos, uiSelectedItem.transform);

		if(check)
		{
			uiSelectedItem.ItemImageable(false);
			m_ScrollRect.enabled = false;
            UIItem makeItem = UIItem.Create(SingletoneObject<UIManager>.Instance.GetCanvasObject(EUICanvasType.BACK));
			makeItem.SetItem(uiSelectedItem.ItemNo);
	    	makeItem.SetItemSize(Vector2.one * 110f);
            makeItem.imgOutLine.enabled = true;
			UIHelper.SetActive(makeItem, false);
			SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.PLANT);
            SingletoneObject<TouchManager>.Instance.SetCusorFollowGameObject(makeItem.gameObject, Vector3.one);
			
            SingletoneObject<MapManager>.Instance.ProductNo = uiSelectedItem.ItemNo;
		}
	}

	public void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI){}
	
	public void OnTouchStationary (Vector3 pos, float time, bool isFirstTouchedUI) { }
	
	/// <summary>
	/// Any active cursor mode, such as a plant drag or harvest already under way, blocks new picks.
	/// </summary>
	public void OnTouchMoved (Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI) {
		if(TouchManager.CursorMode != ECursorMode.NONE)
		   return;

		if(null != uiSelectedItem)
		{
			OnTouchMovedProduct(newPos);
		}
	}
	public void OnTouchEnded (Vector3 pos, bool isFirstTouchedUI)
	{
		if(null != uiSelectedItem)
		{
			// On release the entry's index goes to IndexCheckInUpperLeftAera, the strip icon is
			// restored and the selection is cleared.
			m_ReuseableScroller.IndexCheckInUpperLeftAera(m_ReuseableScroller.IndexOf(uiSelectedItem.itemInfo));
			uiSelectedItem.ItemImageable(true);
			uiSelectedItem = null;
			if(m_ReuseableScroller.Count >= 7f)
			{
				m_ScrollRect.enabled = true;
			}

        }
        // 수확 튜토리얼 때는 수확 버튼이 나오면 안된다.
		if (TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence == 43)
			return;

		UIHelper.SetActive(uiHarvest, true);
	}
	/// <summary>
	/// Same clean-up as OnTouchEnded, for a touch the system cancelled.
	/// </summary>
	public void OnTouchCanceled (Vector3 pos, bool isFirstTouchedUI)
	{
		if(null != uiSelectedItem)
		{
			m_ReuseableScroller.IndexCheckInUpperLeftAera(m_ReuseableScroller.IndexOf(uiSelectedItem.itemInfo));
			uiSelectedItem.ItemImageable(true);
			uiSelectedItem = null;
			if(m_ReuseableScroller.Count >= 7f)
			{
				m_ScrollRect.enabled = true;
			}
		}
        // 수확 튜토리얼 때는 수확 버튼이 나오면 안된다.
		if (TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence == 43)
			return;

        UIHelper.SetActive(uiHarvest, true);
	}

    public void OnLongTouched(Vector3 pos, bool isFirstTouchedUI)
    {
    }

    public void OnClicked(Vector3 pos, bool isFirstTouchedUI)
    {
    }

    public void OnPinchUpdated (float offset, float zoomSpeed, bool isFirstTouchedUI)
	{
		
	}
	#endregion

}
