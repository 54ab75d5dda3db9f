/*
 * Shows one dragon egg as an element of a reusable scroller in the draw tab. Create loads the egg
 * prefab, parents the instance, and returns its UIDragonEgg component, or null when the prefab
 * does not load. The scroller passes a UIDragonEggInfo to OnSetting, which sets the icon and the
 * rarity markers from the egg's config. The button handlers hand the element to the callbacks
 * stored in that info.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 드래곤알 UI Element 에 설정할 정보
/// </summary>
public class UIDragonEggInfo : ElementInfo
{
    /// <summary>
    /// A null egg leaves the element empty, with the icon hidden and every rarity marker off.
    /// </summary>
    public EggInfo info;
    /// <summary>
    /// Each callback receives the element itself, and a null callback is skipped.
    /// </summary>
    public Action<UIDragonEgg> OnButtonClick;
    public Action<UIDragonEgg> OnButtonDown;
}

/// <summary>
/// 뽑기탭 드래곤알
/// </summary>
public class UIDragonEgg : MonoBehaviour, IReuseableScrollerElement
{
    #region inspector
    public Image                EggIcon;            // 알 이미지
    public GameObject[]         goRare;             // 등급 표시
    #endregion
    private EggInfo             m_EggInfo;
    private CfgEgg              m_CfgEgg;


    public UIDragonEggInfo m_Info;

    public UIDragonEggInfo UIDragonEggInfo
    {
        get { return m_Info; }
    }

    public EggInfo EggInfo
    {
        get { return m_Info.info; }
    }
    #region static method
    public static UIDragonEgg Create(GameObject goParent)
    {
        GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Depth2/UIDragonSummon/UIDragonEgg");
        if (null == goPrefab) return null;
        GameObject goObject = Instantiate(goPrefab) as GameObject;
        UIHelper.SetParent(goObject, goParent);
        UIDragonEgg cs = goObject.GetComponent<UIDragonEgg>();

        return cs;
    }
    #endregion

    #region public method
    /// <summary>
    /// Drag And Drop 으로 이동한 경우
    /// </summary>
    public void SetActiveContent(bool value)
    {
        EggIcon.enabled = value;
    }
    public void SetAttachMode(bool value)
    {
        EggIcon.enabled = value;
    }
    public void OnButtonDown()
    {
        // This flag is set before the null checks, so it is set even when no info or callback is
        // present.
        TouchManager.IsMultiTouchConfirmState = true;
        if (m_Info != null)
        {
            if (m_Info.OnButtonDown != null) m_Info.OnButtonDown(this);
        }
    }

    public void OnButtonClick()
    {
        if (m_Info != null)
        {
            if (m_Info.OnButtonClick != null) m_Info.OnButtonClick(this);
        }
    }
    #endregion

    #region interface method
    public void OnSetting(object obj)
    {
        // The cast throws if the scroller passes anything other than a UIDragonEggInfo.
        m_Info = (UIDragonEggInfo)obj;

        UIHelper.SetActive(EggIcon, m_Info.info != null);

        if (m_Info.info != null)
        {
            m_CfgEgg = CfgEgg.Get(m_Info.info.no);
            EggIcon.sprite = GameHelper.getEggIcon(m_CfgEgg.egg_rarity);
        }

        // Every marker is cleared first, so a reused element does not keep the markers of the egg
        // it showed before.
        for (int i = 0; i < goRare.Length; i++)
        {
            goRare[i].SetActive(false);
        }

        if (m_Info.info == null) return;
        CfgEgg cfg = CfgEgg.Get(m_Info.info.no);
        // One marker is lit for each rarity step, counting from the first: with egg_rarity 3,
        // markers 0 to 2 are on and the rest stay off.
        for (int i = 0; i < goRare.Length; i++)
        {
            goRare[i].SetActive((i < cfg.egg_rarity));
        }
    }

    #endregion
}
