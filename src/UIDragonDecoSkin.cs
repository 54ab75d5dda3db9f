/*
 * Fills one reusable scroller cell for a dragon decoration skin from the SkinInfo it is given.
 * Skin number 0 takes its art from the shared atlas, and other skins load their own resources. A
 * skin reported as new shows a badge that is cleared at once. Skins the controller rejects are
 * locked and grayed. OnSetting must run before the click handler, which may show a toast and then
 * always forwards the click and marks the cell selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIDragonDecoSkin : MonoBehaviour, IReuseableScrollerElement {
    #region Field

    private List<Graphic> ltGraphic;

    public UIDragonManagement.SkinInfo skinInfo;
    public CfgDeco cfgDeco;
    public Text txtName;
    public Image imgFrameBG;
    public Image imgStand;
    public Image imgNotification;
    public GameObject goSelect;
    public GameObject goSelected;
    public GameObject goLock;

    #endregion

    #region Methods

    /// <summary>
    /// 초기 셋팅
    /// </summary>
    public void OnSetting(object obj) {
        skinInfo = (UIDragonManagement.SkinInfo)obj;
        cfgDeco = skinInfo.cfgDeco;

        txtName.text = Localize.GetValue(cfgDeco.text_id_name);

        // Number 0 has no folder of its own, so its frame is a fixed atlas sprite and its stand
        // sprite varies with the dragon's rarity.
        if (cfgDeco.no == 0) {
            imgFrameBG.sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", "skin_basic_bg");
            imgStand.sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", string.Format("stand_{0}", skinInfo.userDragonInfo.Rarity));
        } else {
            imgFrameBG.sprite = ResourceManager.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/thumb", cfgDeco.no));
            imgStand.sprite = ResourceManager.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/stand", cfgDeco.no));
        }

        // The flag is cleared in the same bind that shows it, so the badge appears only once;
        // binding the same skin again hides it.
        if (DragonController.Instance.Notification.IsNewDeco(cfgDeco.no)) {
            UIHelper.SetActive(imgNotification, true);
            DragonController.Instance.Notification.ClearNewDeco(cfgDeco.no);
        } else {
            UIHelper.SetActive(imgNotification, false);
        }

        bool isVaild = DragonController.Instance.IsVaildDecoSkin(cfgDeco.no);
        goSelect.SetActive(skinInfo.isSelect);
        // goSelected marks the skin the dragon already wears, while goSelect follows the cursor
        // stored in skinInfo.isSelect.
        goSelected.SetActive(skinInfo.userDragonInfo.decoNo == cfgDeco.no);

        if (isVaild) {
            goLock.SetActive(false);
            // A grayscale of 0 gives full color and 1 gives full gray.
            GameHelper.SetGrayScale(imgFrameBG, 0f);
            GameHelper.SetGrayScale(imgStand, 0f);
        } else {
            goLock.SetActive(true);
            GameHelper.SetGrayScale(imgFrameBG, 1f);
            GameHelper.SetGrayScale(imgStand, 1f);
        }
    }

    public void SelectSkin(bool value) {
        // The flag is stored on skinInfo, so OnSetting restores it when the scroller rebinds this
        // data to a cell.
        skinInfo.isSelect = value;
        goSelect.SetActive(skinInfo.isSelect);
    }

    public void OnButtonDecoSkin() {
        if (skinInfo == null)
            return;

        bool isVaild = DragonController.Instance.IsVaildDecoSkin(cfgDeco.no);

        if (isVaild == false) {
            UIManager.Instance.ShowToastMessageUIPosition("MSG_CON_DECO_1", true, transform.position);
        } else if (skinInfo.userDragonInfo.dIdx == 0) {
            UIManager.Instance.ShowToastMessageUIPosition("MSG_CON_DECO_2", true, transform.position);
        }
        // The callback runs in every case past the null check, including right after a toast.
        skinInfo.OnButtonClick.Invoke(skinInfo);
        SelectSkin(true);
    }
    #endregion
    
}
