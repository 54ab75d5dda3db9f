/*
 * Fills a decoration preview popup from a shop item by showing its localized name and loading
 * frame and stand sprites from folders named by the matching decoration config number.
 */
using UnityEngine;
using UnityEngine.UI;

[UI(Type = typeof(UIDragonDecoDescription), UniqueID = "DRAGONDECO_DESCRIPTION", PrefabPath = "Depth2/UIPopup/UIDragonDecoDescription")]
public class UIDragonDecoDescription : UIBehaviour {

    public Text txtName;
    public Image imgDecoFrame;
    public Image imgDecoStand;

    public void SetData(SpiritShopItemInfo cfgSpirit)
    { 
        txtName.text = Localize.GetValue(cfgSpirit.text_id);

        // When no decoration config matches itemNo, only the name changes and both images keep
        // their previous sprites.
        CfgDeco cfgDeco = CfgDeco.Get(cfgSpirit.itemNo);

        if(cfgDeco!=null)
        {            
            imgDecoFrame.sprite = SingletoneObject<ResourceManager>.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/skin", cfgDeco.no));
            imgDecoStand.sprite = SingletoneObject<ResourceManager>.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/stand", cfgDeco.no));            
        }
    }
}
