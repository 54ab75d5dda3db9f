using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to buy one more production slot for a factory, farm or mine, at the price the
/// building shows. OK pays in the building's money type (11 cash, otherwise coin), runs the
/// caller's request and announces the new slot with the ADD_SLOT message carrying the building's
/// bIdx; the open facility screen then adds the slot (OnMessageAddSlot).
/// </summary>
[UIAttribute(Type = typeof(UIAddSlot), UniqueID = "UIAddSlot", PrefabPath = "Depth3/UIAddSlot", IsMovable = true, HideUIMain = false)]
public class UIAddSlot : UIBehaviour
{
	#region Const
	private const string ATLAS = "UI/Depth3/Depth3";
	#endregion

	#region Component
	public Text txtDescription;
	public Image imgPriceType;
	public Text txtPrice;
	#endregion

	#region Cache
	private int nMoneyType;
	private int nPrice;
	private long nBuildingIndex;
	private UIEventDelegate m_OnAddSlot;
	private UIEventDelegate m_OnAddSlotUseCash;
	#endregion

	#region Property
	public bool IsCashPrice { get { return (int)EMoneyType.Cash == nMoneyType; } }
	#endregion

	#region Static Method
	/// <summary>
	/// desKey: the localized description; moneyType: 11 for cash, otherwise coin; onAddSlot: sends
	/// the building's slot request once paid; onAddSlotUseCash: the request that covers missing
	/// coins with cash (null where the building has none); bIdx: the building the slot is for.
	/// </summary>
	public static UIAddSlot Show(string desKey, int moneyType, int price, UIEventDelegate onAddSlot, UIEventDelegate onAddSlotUseCash, long bIdx)
	{
		UIAddSlot instance = SingletoneObject<UIManager>.Instance.Show<UIAddSlot>();

		if (null != instance)
		{
			instance.SetData(desKey, moneyType, price, onAddSlot, onAddSlotUseCash, bIdx);
		}

		return instance;
	}
	#endregion

	#region PublicMethod
	public void SetData(string desKey, int moneyType, int price, UIEventDelegate onAddSlot, UIEventDelegate onAddSlotUseCash, long bIdx)
	{
		nMoneyType = moneyType;
		nPrice = price;
		nBuildingIndex = bIdx;
		m_OnAddSlot = onAddSlot;
		m_OnAddSlotUseCash = onAddSlotUseCash;

		txtDescription.text = Localize.GetValue(desKey);
		imgPriceType.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, IsCashPrice ? "icon_cash30" : "icon_coin30");
		txtPrice.text = CommonHelper.GetThousandCommaText(price);
	}

	/// <summary>
	/// Pays and adds the slot. Short of cash, the cash shop's lack popup opens. Short of coins,
	/// the lack-of-coin popup offers to cover the rest with cash through the cash request; a
	/// building without one is offered coins for cash instead.
	/// </summary>
	public override void OnButtonOK()
	{
		base.OnButtonOK();

		UIEventDelegate onAddSlot = m_OnAddSlot;
		UIEventDelegate onAddSlotUseCash = m_OnAddSlotUseCash;
		long bIdx = nBuildingIndex;
		m_OnAddSlot = null;
		m_OnAddSlotUseCash = null;

		Hide();

		if (IsCashPrice)
		{
			if (SingletoneObject<UserManager>.Instance.DecreaseCash(nPrice))
			{
				AddSlot(onAddSlot, bIdx);
			}
			else
			{
				SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(nPrice));
			}
		}
		else
		{
			if (SingletoneObject<UserManager>.Instance.DecreaseCoin(nPrice))
			{
				AddSlot(onAddSlot, bIdx);
			}
			else if (null != onAddSlotUseCash)
			{
				UILackOfCoin.Show(nPrice - UserManager.USER.coin, () =>
				{
					AddSlot(onAddSlotUseCash, bIdx);
				});
			}
			else
			{
				UILackOfCoin.ShowChargeCoin(nPrice - UserManager.USER.coin);
			}
		}
	}
	#endregion

	#region PrivateMethod
	/// <summary>
	/// Sends the request, then tells the open facility screens which building gained a slot.
	/// </summary>
	private static void AddSlot(UIEventDelegate request, long bIdx)
	{
		if (null != request)
		{
			request();
		}

		MessageManager.NotifyObservers<long>(Define.MESSAGE.ADD_SLOT, bIdx);
	}
	#endregion
}
