/*
 * Shows up to imgItems.Length item icons above a map building, each keyed by its item number in
 * dtItem. AddItem fills the first inactive image slot and records it. RemoveItem hides a slot and
 * hides the whole UI once none are left. ClearItem hides all tracked slots. Init empties the
 * tracking and hides every slot, while Knock re-activates the slots still recorded in dtItem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIAirportResult)
    , PrefabPath = "MapUIAirportResult"
    )]

public class MapUIAirportResult : MapUIBehaviour
{
    [Header("[MapUIAirportResult]")]
    public Image[] imgItems = null;

    Dictionary<int, Image> dtItem = new Dictionary<int, Image>();

    /// <summary>
    /// Scans imgItems in order and returns the first image whose own active flag is off, or null
    /// when every slot is showing.
    /// </summary>
    private Image DeactivateImage
    {
        get
        {
            Image imgDeactiveImage = null;

            for(int i=0; i< imgItems.Length; i++)
            {
                if (UIHelper.IsActiveSelf(imgItems[i]))
                    continue;

                imgDeactiveImage = imgItems[i];
                break;
            }

            return imgDeactiveImage;
        }
    }

    public void AddItem( int no )
    {
        // Duplicate item numbers and a full set of slots are ignored, so each number maps to
        // exactly one image.
        if (dtItem.Count >= imgItems.Length || dtItem.ContainsKey(no))
            return;

        Image imgTarget = DeactivateImage;
        if ( null == imgTarget )
        {
            return;
        }

        imgTarget.sprite = GameHelper.GetItemSprite(no);
        UIHelper.SetActive(imgTarget, true);
        dtItem.Add(no , imgTarget);
    }

    public void RemoveItem( int no )
    {
        if (dtItem.ContainsKey(no))
        {
            Image imgCurrItem = dtItem[no];
            UIHelper.SetActive(imgCurrItem , false);
            // The slot is deactivated first, so it is itself a candidate when DeactivateImage
            // looks for the first inactive slot to place it after.
            imgCurrItem.transform.SetSiblingIndex(DeactivateImage.transform.GetSiblingIndex() + 1);
            dtItem.Remove(no);
        }
        else
            return;

        if (dtItem.Count == 0)
        {
            Hide();
        }
    }

    public void ClearItem( bool bHide = true )
    {
        foreach( KeyValuePair<int, Image> targetData in dtItem)
        {
            UIHelper.SetActive(targetData.Value, false);
        }

        dtItem.Clear();

        if(bHide)
            Hide();
    }

    public override void Init()
    {
        base.Init();
        //기존 화면에 출력 되어 있는 아이템을 비운다.
        dtItem.Clear();
        for ( int i = 0; i < imgItems.Length; i++ )
        {
            UIHelper.SetActive(imgItems[i], false);
        }
    }
    public override void Knock()
    {
        base.Knock();

        //데이터 테이블에 담겨 있는 아이템 정보를 활성화 한다.
        if (null != dtItem)
        {
            foreach (KeyValuePair<int, Image> targetData in dtItem)
            {
                UIHelper.SetActive(targetData.Value, true);
            }
        }
    }

    public override void OnButtonUI()
    {
        base.OnButtonUI();

        // Clicks pass through to the map object's UI only for mine, farm, factory and airport
        // buildings; other types get only the base handling.
        if (null != mapBuilding)
        {
            switch (mapBuilding.CfgBuild.BuildingType)
            {
                case EBuildingType.MINE:
                case EBuildingType.FARM:
                case EBuildingType.FACTORY:
                case EBuildingType.AIRPORT:
                    {
                        mapObject.ShowUI();
                    }
                    break;
            }
        }
    }
}
