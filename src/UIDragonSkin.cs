using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 드래곤 스킨 정볼르 표시하는 UI
/// </summary>
public class UIDragonSkin : MonoBehaviour, IReuseableScrollerElement
{
    public UIDragonManagement.SkinInfo skinInfo;
    public CfgDragonSkin cfgDragonSkin;

    public Image imgRarity;                         // 드래곤 스킨 등급
    public UIButton btnSkin;                        // 드래곤 스킨 선택용 버튼

    [Header("[Skin]")]
    public GameObject goSkin;                       // 스킨 UI : 드래곤 스킨 유무에 따라 표시 됩니다
    public Text txtName;                            // 드래곤 스킨 이름
    public Image imgFrame;                          // 드래곤 스킨 프레임
    public Image imgStand;                          // 드래곤 스킨 등급 배경
    public Image imgNotification;                   
    public GameObject goSelected;                   // 장착스킨 표시
    public GameObject goLock;                       // 해금에 필요한 드래곤이 없는 경우 표시됩니다
    public SkeletonGraphic spine;                   // 스킨 모습 표시

    [Header("[None Skin]")]
    public GameObject goNoneSkin;                   // 스킨 UI : 드래곤 스킨 유무에 따라 표시 됩니다


    /// <summary>
    /// Scroller 기능
    /// </summary>
    public void OnSetting(object obj)
    {
        skinInfo = (UIDragonManagement.SkinInfo)obj;
        cfgDragonSkin = skinInfo.cfgDragonSkin;

        imgRarity.sprite = GameHelper.GetDragonRaritySprite(skinInfo.cfgDragonSkin.rarity);
        imgRarity.SetNativeSize();

        // Skin number 0 stands for an empty entry. Its button is disabled, and OnButtonDragonSkin
        // ignores it too.
        if (cfgDragonSkin.no == 0)
        {// none skin으로 표시
            goSkin.SetActive(false);
            goNoneSkin.SetActive(true);
            btnSkin.interactable = false;
        }
        else
        {
            goSkin.SetActive(true);
            goNoneSkin.SetActive(false);
            btnSkin.interactable = true;

            // 드래곤 이름
            txtName.text = Localize.GetValue(cfgDragonSkin.text_id_prefix);

            // 드래곤 등급 배경
            imgStand.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", string.Format("stand_{0}", this.cfgDragonSkin.rarity));

            // 드래곤 스킨 NewIcon
            if (SingletoneObject<DragonController>.Instance.Notification.IsNewSkin(cfgDragonSkin.dragon_no, cfgDragonSkin.no) == true)
            {
                UIHelper.SetActive(imgNotification, true);
                // The new flag is cleared on the first display, so the icon shows only once.
                // Clearing passes only dragon_no, not the skin number.
                SingletoneObject<DragonController>.Instance.Notification.ClearNewSkin(cfgDragonSkin.dragon_no);
            }
            else
            {
                UIHelper.SetActive(imgNotification, false);
            }

            bool isValidSkin = SingletoneObject<DragonController>.Instance.IsVaildSkin(cfgDragonSkin.dragon_no, cfgDragonSkin.no);
            // 스킨 스파인을 설정합니다
            spine.skeletonDataAsset = GameHelper.GetDragonSpine(this.cfgDragonSkin.dragon_no);
            if (isValidSkin == true)
            {
                spine.color = Color.white;
                goLock.SetActive(false);

                // 장착 표시
                goSelected.SetActive((skinInfo.userDragonInfo.skinNo == cfgDragonSkin.no));
            }
            else
            {
                // A skin that isn't valid is drawn as a black silhouette with a lock, and is never
                // marked as equipped.
                spine.color = Color.black;
                goLock.SetActive(true);
                goSelected.SetActive(false);
            }

            SelectSkin(this.skinInfo.isSelect);

            // The skin name must be set before Initialize(true) rebuilds the skeleton, or the
            // default skin would show.
            spine.initialSkinName = GameHelper.GetDragonSkinName(cfgDragonSkin.dragon_no, cfgDragonSkin.rarity, cfgDragonSkin.no);
            spine.Initialize(true);
            spine.PlayAnimation("idle_f", true, true);
        }
    }
    /// <summary>
    /// 선택된 스킨에 대한 연출을 처리합니다
    /// </summary>
    public void SelectSkin(bool value)
    {
        skinInfo.isSelect = value;

        if (skinInfo.isSelect == true)
        {
            imgFrame.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", "class_select_bg");
        }
        else
        {
            imgFrame.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", "class_basic_bg");
        }
    }
    /// <summary>
    /// 스킨 버튼 - 스킨을 선택합니다
    /// </summary>
    public void OnButtonDragonSkin()
    {
        if (skinInfo == null || skinInfo.cfgDragonSkin.no == 0) return;

        skinInfo.OnButtonClick(skinInfo);
        // Only this tile's frame and flag change here.
        SelectSkin(true);
    }

}
