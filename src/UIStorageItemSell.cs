/*
 * Sell popup for one storage item, opened by a storage row and placed at that row's position.
 * SetData picks a starting amount of half the stack. The plus and minus buttons move the amount
 * between 1 and the stack count, and the price text shows the amount times the product's sell
 * price. Selling sends the request through UserManager and broadcasts UPDATE_STORAGE so the
 * storage window rebuilds.
 */
using UnityEngine;
using UnityCustomDebug;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIStorageItemSell), UniqueID = "UIStorageItemSell", PrefabPath = "Depth2/UIStorage/UIStorageItemSell", ParentType = new System.Type[] { typeof(UIStorage) })]
public class UIStorageItemSell : UIBehaviour
{
	private CfgProduct	cfg;
	private	ItemInfo	item;
	private	UIStorageItem		uiItem;

	// item Sale Info.
	private	int			sellCount		=	0;

	// Item 
	public Image imgItem;
	public Text txtItemName;
	public Text txtItemDes;
	public Text txtSellCount;
	public Text txtSellPrice;




	protected override void OnDisable()
	{
		base.OnDisable();

		// Resets the amount when the popup closes so no old value carries over; SetData sets it
		// again on the next opening.
		sellCount							=	0;
	}
	public void SetData(UIStorageItem uiStorageItem)
	{
		if (null == uiStorageItem) {
			HDebug.SLogError("uiStorageItem 값이 null이다.");
			return;
		}

		uiItem				=	uiStorageItem;
		item				=	uiStorageItem.item;

		if (null == item) {
			HDebug.SLogError("item 값이 null이다.");
			return;
		}


		// 판매 갯수.
		sellCount			= item.cnt / 2;

		if (sellCount == 0) {
			sellCount		= 1;
		}


		cfg				=	CfgProduct.Get(item.no);
		if (null == cfg) {
			HDebug.SLogError("item_cfg 값이 null이다.");
			return;
		}

		// Sprite
		imgItem.sprite		=	GameHelper.GetItemSprite(item.no);


		// Text를 셋팅해준다.		
		txtItemName.text	=	cfg.LocalizeName;
		txtItemDes.text		=	cfg.LocalizeDes;
		txtSellCount.text	=	string.Format("x{0}", sellCount);
		txtSellPrice.text	=	string.Format("{0}", CommonHelper.GetThousandCommaText((sellCount * cfg.sell_price)));

		// 위치를 잡아준다.
		transform.position		=	uiItem.transform.position;
	}

	private void ItemIncrease()
	{
		if (null == item) {
			HDebug.SLogError("item 값이 null이다.");
			return;
		}
		
		
		// Capped at the stack size, e.g. with 4 in stock, repeated presses stop at 4.
		sellCount++;

		if (sellCount > item.cnt)
			sellCount = item.cnt;

		if (null != txtSellCount) {
			txtSellCount.text				=	string.Format("x{0}", sellCount);
		} else {
			HDebug.SLogError("txtSellCount 값이 null이다.");
		}

		if (null != txtSellCount) {
			txtSellPrice.text				=	string.Format("{0}", CommonHelper.GetThousandCommaText((sellCount * cfg.sell_price)));
		} else {
			HDebug.SLogError("txtSellPrice 값이 null이다.");
		}
	}
	private void ItemDecrease()
	{
		// Floors at 1, so pressing minus at 1 leaves the amount at 1.
		sellCount--;

		if (sellCount < 1)
			sellCount = 1;

		txtSellCount.text				=	string.Format("x{0}", sellCount);
		txtSellPrice.text				=	string.Format("{0}", CommonHelper.GetThousandCommaText((sellCount * cfg.sell_price)));
	}

	public	void	OnButtonIncrease()
	{
		ItemIncrease();
	}
	public	void	OnButtonDecrease()
	{
		ItemDecrease();
	}
	public	void	OnButtonSell()
	{
		// 서버에 보낸다.
		SingletoneObject<UserManager>.Instance.SellItem(item.no, sellCount, UIHelper.GetTouchMapPosToUIPos());

		// 이벤트 레이블 갱신을 메시지 플로우를 이용 하였다.
		MessageManager.NotifyObservers("UPDATE_STORAGE");

		Hide();
	}
}
