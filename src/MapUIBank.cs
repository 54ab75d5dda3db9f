/*
 * Drives the bank building's map popup from the user's bank data: level and experience bar, a
 * collect button whose look and price depend on how many collections were already made, a level-up
 * button, and a stored-coin icon. UpdateUI redraws everything in the order level, button, icon,
 * and SetButton also loads the collect cost that OnButtonCollect reads later. Collecting adds the
 * stored coin as experience, runs the matching Operation call, credits the coin, zeroes the stored
 * amount, counts one more collection and redraws. Level, Exp and NextExp read and write the shared
 * UserManager bank record directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[MapUI(Type = typeof(MapUIBank), PrefabPath = "MapUIBank", IsManaged = true, NonManagedSetting = true, Order = 90)]
public class MapUIBank : MapUIBehaviour
{
	readonly string ATLAS = "UI/Depth1/Depth1";
	
    [Header("[MapUIBank]")]
    //  텍스트
	public UnityEngine.GameObject goUI;                 //  Border을 포함한 UI
    public Text txtLevel;                               //  LEVEL
    public Image imgExp;                                //  EXP
    [Space(10f)]
	public Text txtCollectCost;                         //  수집비용
    public Image imgCollectCostType;                    // 수집비용 재화 타입
    public Image imgButtonCollect;                      // 수집 버튼
    [Space(10f)]
    public GameObject goButtonUpgrade;                  //  레벨업 버튼 (해당 레벨)

    [Header("[MapUIIcon]")]
	public GameObject goIcon;                           //  UI 닫힘 상태일 시 아이콘
	public Text txtSavedCoin;                           //  저장된 코인을 표시함

	CfgBankGetCost cfgBankGetCost = null;               //  비용 정보

    public Color colorNormal;
	public Color colorFull;

    private int Level
    {
        get { return UserManager.USER.bankInfo.bLv;}
        set { UserManager.USER.bankInfo.bLv = value; }
    }
    private float Exp
    {
        get { return UserManager.USER.bankInfo.bExp; }
        // Experience is stored as an int, so any fraction is dropped on write.
        set { UserManager.USER.bankInfo.bExp = (int)value; }
    }
    private float NextExp
    {
        get { return UserManager.USER.bankInfo.cfgBankLv.exp; }
    }

	float orizinalWidth;

	#region Internal Method
	private void SetLevel() {
		txtLevel.text = Level.ToString();

		// Taken once, on the first call, so the prefab's bar width becomes the full-bar reference
		// for every later resize.
		if (orizinalWidth == 0) {
			orizinalWidth = imgExp.rectTransform.sizeDelta.x;
		}

		// For example, width 200, Exp 30 and NextExp 120 give 50; the clamp keeps an over-full bar
		// at 200.
		float w = orizinalWidth * ( Exp / NextExp );
		if (w > orizinalWidth) w = orizinalWidth;

		imgExp.rectTransform.sizeDelta = new Vector2( w , imgExp.rectTransform.sizeDelta.y );

    }

    private void SetButton()
    {
		// The collect threshold is a fifth of the level's storage cap, rounded down; a cap of 1000
		// gives 200.
		int minCoin = (int)(UserManager.USER.bankInfo.cfgBankLv.max_store * 0.2f);
		int collectCount = UserManager.USER.bankInfo.g_cnt;

        // The first collection is free, the sixth count hides the button, and any other count is
        // priced from the cost table for that count.
        if (collectCount == 0)
        {    
            UIHelper.SetActive(imgButtonCollect, true);
           
            if ( UserManager.USER.bankCoin <= minCoin  )
            {
                imgButtonCollect.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_gray");
				UIHelper.SetOutlineColor (txtCollectCost, EColorTable.Color110);
			} else {
				imgButtonCollect.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_green");
				UIHelper.SetOutlineColor (txtCollectCost, EColorTable.Color102);
			}
			txtCollectCost.text = Localize.GetValue("BTN_FREE_COLLECT");

			UIHelper.SetActive(imgCollectCostType, false);
		} else if (collectCount == 6) { 
			UIHelper.SetActive(imgButtonCollect, false);
		} else {
			UIHelper.SetActive(imgButtonCollect, true);

			// Kept in the field because OnButtonCollect charges this same cost, so UpdateUI must
			// have run since g_cnt last changed.
			cfgBankGetCost = CfgBankGetCost.Get(collectCount);

			if ( UserManager.USER.bankCoin <= minCoin  )
			{
				imgButtonCollect.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_gray");
				UIHelper.SetOutlineColor (txtCollectCost, EColorTable.Color110);
			} else {
                switch ( (EMoneyType)cfgBankGetCost.money_type ) {
				case EMoneyType.Cash :
					imgCollectCostType.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "icon_cash30");
					imgButtonCollect.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_blue");
					UIHelper.SetOutlineColor (txtCollectCost, EColorTable.Color107);
					break;
				case EMoneyType.Coin : 
					imgCollectCostType.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "icon_coin30");
					imgButtonCollect.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_yellow");
					UIHelper.SetOutlineColor (txtCollectCost, EColorTable.Color106);
					break;
				}
			}

			txtCollectCost.text = Localize.GetValueFormat ("TXT_COLLECT_COIN", cfgBankGetCost.money_cnt);
			
			UIHelper.SetActive(imgCollectCostType, true);
		}

		// The upgrade button shows only with a full bar and a level below 5.
		goButtonUpgrade.SetActive( ( (float)Exp / (float)NextExp >= 1.0f ) && ( Level < 5 ) );
	}

    private void SetIcon()
	{
        txtSavedCoin.text = UserManager.USER.bankCoin.ToString();
        // The count switches to colorFull once the stored coin reaches the level's storage cap.
        if (UserManager.USER.bankCoin >= UserManager.USER.bankInfo.cfgBankLv.max_store) {
			txtSavedCoin.color = colorFull;
		} else {
            txtSavedCoin.color = colorNormal;
		}
	}

    private void CollectCoin( bool bUseCash )
	{
        int collectCoin = UserManager.USER.bankInfo.bCoin;

		Exp += collectCoin;
		// Level rises only under this condition, and the level config is reloaded so NextExp and
		// the storage cap follow the new level.
		if ( Exp >= UserManager.USER.bankInfo.cfgBankLv.exp && 5 < Level) {
			Level++;

            UserManager.USER.bankInfo.cfgBankLv = CfgBankLv.Get( Level );
		}

		if (bUseCash) {
			Operation.BankCollectCoinUseCash();
		} else {
			Operation.BankCollectCoin();
		}

        SoundManager.Play(ESoundEffect.BANK_COLLECT);
		SingletoneObject<UserManager>.Instance.IncreaseCoin(collectCoin, UIHelper.GetUIPosition(mapBuilding));

        // Cleared after the coin is credited, since collectCoin was read from it above.
        UserManager.USER.bankInfo.bCoin = 0;
        UserManager.USER.bankInfo.g_cnt++;

        mapBuilding.SetResource();

        UpdateUI();
    }
    #endregion // Internal Method

    #region Event Handler
    public void OnButtonCollect()
    {
		int minCoin = (int)(UserManager.USER.bankInfo.cfgBankLv.max_store * 0.2f);
		// Below the threshold only a toast with the required amount is shown and nothing is
		// collected.
		if (UserManager.USER.bankCoin < minCoin) {
			SingletoneObject<UIManager>.Instance.ShowToastMessage(Localize.GetValueFormat ("MSG_BANK_MINIMUM_COLLECT",minCoin), true, ESoundEffect.NONE);
		} else if (UserManager.USER.bankInfo.g_cnt == 0) {
			CollectCoin(false);
		} else {
            switch ((EMoneyType)cfgBankGetCost.money_type)
            {
                case EMoneyType.Cash:
                    if (SingletoneObject<UserManager>.Instance.DecreaseCash(cfgBankGetCost.money_cnt)) {
                        CollectCoin(false);
                    } else {

                    }
                    break;
                case EMoneyType.Coin:
                    if (SingletoneObject<UserManager>.Instance.DecreaseCoin(cfgBankGetCost.money_cnt)) {
                        CollectCoin(false);
                    } else {
                        // On a coin shortfall the dialog gets the missing amount and a callback
                        // that collects through the cash operation instead.
                        UILackOfCoin.Show(cfgBankGetCost.money_cnt - UserManager.USER.coin,
                                            new UIEventDelegate(() => { CollectCoin(true); }));
                    }
                    break;
            }
        }
    }
    public void OnButtonUpgrade()
    {
        UIUpgradeBuilding.ShowForBank(mapBuilding, UserManager.USER.bankInfo.cfgBankLv);
    }
	public void OnButtonIcon()
	{
		if (!IsManagedState) {
			SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIBank> (mapObject);
		}
	}

    public override void SetManagedState(bool value)
    {
        base.SetManagedState(value);

        if (value == true) {
			goUI.SetActive (true);
			goIcon.SetActive (true);
		} else {
			goUI.SetActive (false);

            if (UserManager.USER.bankInfo != null) {
                int minCoin = (int)(UserManager.USER.bankInfo.cfgBankLv.max_store * 0.2f);

                if (UserManager.USER.bankCoin < minCoin) {
					goIcon.SetActive (false);
                }
			} else {
				goIcon.SetActive (false);
			}
		}
    }

    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);

        if (UserManager.USER.bankInfo != null) {
			// oCoin is reset and the bank coin saved before the first redraw whenever bank data
			// exists; without bank data nothing is drawn.
			UserManager.USER.bankInfo.oCoin = 0;
            SingletoneObject<UserManager>.Instance.SaveBankCoin();

            UpdateUI();
        }
    }

	public override void UpdateUI (object param = null) {
		base.UpdateUI (param);

		SetLevel ();
		SetButton ();
		SetIcon ();
	}
	#endregion // Event Handler
}
