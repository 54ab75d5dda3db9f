/*
 * Fills one shop slot from an in-app config entry. It takes the first money-type reward and shows
 * the coin or diamond marker, the reward count, an icon and the store price. If an entry has no
 * money-type reward, the slot's views are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityCustomDebug;

public class CashShopItem : MonoBehaviour
{
    public GameObject[] goItemKind;

    public Text txtItemCount;
    public Image imgItemIcon;
    public Text txtItemPrice;


    InAppData m_InAppData;
    CfgInapp m_CfgInapp;
    public void SetInfo(CfgInapp _cfgInApp)
    {
        m_CfgInapp = _cfgInApp;

        int atlasIndex = 0;
        List<InAppData> lists = m_CfgInapp.InAppDataList;
        for (int i = 0; i < lists.Count; i++)
        {
            //MoneyType이다.
            if (lists[i].reward_type.Equals("M"))
            {
                m_InAppData = lists[i];

             //코인이다.
                goItemKind[0].SetActive(m_InAppData.reward_no == (int)EMoneyType.Coin);
                //다이야이다.
                goItemKind[1].SetActive(m_InAppData.reward_no == (int)EMoneyType.Cash);

                // 보상 개수
                txtItemCount.text = m_InAppData.reward_cnt.ToString();
                // 아틀라스 이미지 변경.
                atlasIndex = (m_InAppData.reward_no == (int)EMoneyType.Coin) ? 6 : 0;                   // 2001 ~ 2006 2101 ~ 2106(코인)
                string atlasPath = (m_InAppData.reward_no == (int)EMoneyType.Coin) ? "shop_gold{0}" : "shop_dia{0}";

                    // Coin rewards subtract 6 so their icons number from the same base as diamond
                    // icons. A coin entry with no 7 gives 7 - 6 + 1 = 2, which is sprite
                    // shop_gold2, and a diamond entry with no 1 gives shop_dia2.
                    int item_idx = m_CfgInapp.no - atlasIndex + 1;

                imgItemIcon.sprite = GameHelper.GetAtlasSprite("Depth2/CashShop", string.Format(atlasPath, item_idx));
                imgItemIcon.SetNativeSize();

         


                if (GameHelper.GetPurchaser != null)
                    txtItemPrice.text = GameHelper.GetPurchaser.GetPrice(m_CfgInapp.product_name);
                else
                    HDebug.SLogError("GameHelper.GetPurchaser 값이 null 이다.");

                // Later money-type rewards in the same entry are ignored.
                break;
            }
        }
    }
}
