/*
 * Fills one statistics row from a StatisticsItemInfo: the icon and the localized label are both
 * keyed by stNo in the dragon hall atlas, and the value text shows its cnt.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDragonHallProfileItem : MonoBehaviour, IReuseableScrollerElement
{
    private const string ATLAS_DRAGON_HALL = "UI/Depth2/DragonHall";

    #region About Inspecter
    public Image imgIcon;
    public Text txtDes;
    public Text txtValue;
    #endregion

    #region Override
    public void OnSetting(object obj)
    {
        StatisticsItemInfo statisticsItemInfo = (StatisticsItemInfo)obj;
        imgIcon.sprite = ResourceManager.Instance.LoadSpriteInAtlas(ATLAS_DRAGON_HALL, string.Format("icon_statistics_{0}", statisticsItemInfo.stNo));
        // Label keys follow the pattern "ST_" plus stNo.
        txtDes.text = Localize.GetValue(string.Format("ST_{0}", statisticsItemInfo.stNo));
        txtValue.text = statisticsItemInfo.cnt.ToString();
    }
    #endregion
}
