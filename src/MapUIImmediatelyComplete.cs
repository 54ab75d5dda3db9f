/*
 * Popup that offers to finish a dragon's action or rest early for cash. SetActionIcon or
 * SetCoolTimeIcon stores the source icon, copies its dragon, moves the popup to the icon's
 * position and starts ActionDragonTimeCheck. That coroutine shows the remaining time and its cash
 * price each frame and hides the popup when time runs out. OnButtonUI pays the current price and
 * completes the action or rest, or opens the lack-of-cash screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIImmediatelyComplete)
    , PrefabPath = "MapUIImmediatelyComplete"
    , IsManaged = true
    , IsPrevMapUIHide = true
    , Order = 100
    )]

public class MapUIImmediatelyComplete : MapUIBehaviour
{
    private MapUIDragonActionIcon mapUIDragonActionIcon = null;
    private MapUIDragonCoolTimeIcon mapUIDragonCoolTimeIcon = null;
    private int nRemainTime = 0;

    [Header("[InfoPopup]")]
    public Text txtActionName = null;
    public Text txtTime = null;
    public Text txtPrice = null;

    /// <summary>
    /// -1 differs from any non-negative cost, so the first computed cost is always written to the
    /// price text.
    /// </summary>
    private int OldCashCost = -1;
    private int CurCashCost = -1;

    protected override void OnEnable()
    {
        base.OnEnable();

        if ( null == mapDragon || null == mapDragon.DragonInfo )
        {
            return;
        }

        // When re-enabled with an icon still stored, the popup rebuilds its text, position and
        // timer from that icon; the action branch wins if both are set.
        if ( null != mapUIDragonActionIcon )
        {
            if ( mapDragon.DragonInfo.action == null || mapDragon.DragonInfo.action.ContainsKey( mapDragon.DragonInfo.aNo ) == false )
            {
                UnityCustomDebug.HDebug.SLogError( "mapDragon.DragonInfo.actio 값이 null 이거나 키 값이 없다." );
                return;
            }

            txtActionName.text = Localize.GetValue(mapDragon.DragonInfo.action[mapDragon.DragonInfo.aNo].text_id, false);
            transform.position = mapUIDragonActionIcon.transform.position;
            StartCoroutine( ActionDragonTimeCheck(mapDragon.DragonInfo.aEt) );
        }
        else if ( null != mapUIDragonCoolTimeIcon )
        {
            txtActionName.text = Localize.GetValue("TXT_REST_ING", false);
            transform.position = mapUIDragonCoolTimeIcon.transform.position;
            StartCoroutine( ActionDragonTimeCheck(mapDragon.DragonInfo.cEt) );
        }       
    }    
	
    protected override void OnDisable()
    {
        base.OnDisable();

        StopAllCoroutines();
    }

	IEnumerator ActionDragonTimeCheck(int endTime)
    {
        while (endTime > WebManager.ServerTime)
        {
            nRemainTime = endTime - WebManager.ServerTime;
            txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", nRemainTime); //드래곤 활동 시간

            // The price is recomputed from the seconds left every frame, while the text is only
            // rewritten when the value changes.
            CurCashCost = GameHelper.CashPerSecond(nRemainTime);
            if (CurCashCost != OldCashCost)
            {
                OldCashCost = CurCashCost;
                txtPrice.text = OldCashCost.ToString();//드래곤 활동 비용
            }

            yield return null;
        }

        // Clearing the stored icon keeps a later OnEnable from restarting a finished timer.
        if ( null != mapUIDragonActionIcon )
        {
            mapUIDragonActionIcon = null;
        }
        else if ( null != mapUIDragonCoolTimeIcon )
        {
            mapUIDragonCoolTimeIcon = null;
        }
        
        Hide();
    }

    public void SetActionIcon( MapUIDragonActionIcon mapUIDragonActionIcon )
    {
        if ( null == mapUIDragonActionIcon )
        {
            return;
        }

        this.mapUIDragonActionIcon = mapUIDragonActionIcon;
        this.mapDragon = mapUIDragonActionIcon.mapDragon;

        txtActionName.text = Localize.GetValue(mapDragon.DragonInfo.action[mapDragon.DragonInfo.aNo].text_id, false);
        transform.position = mapUIDragonActionIcon.transform.position;
        StartCoroutine( ActionDragonTimeCheck(mapDragon.DragonInfo.aEt) );
    }

    public void SetCoolTimeIcon(MapUIDragonCoolTimeIcon mapUIDragonCoolTimeIcon)
    {
        if ( null == mapUIDragonCoolTimeIcon )
        {
            return;
        }

        this.mapUIDragonCoolTimeIcon = mapUIDragonCoolTimeIcon;
        this.mapDragon = mapUIDragonCoolTimeIcon.mapDragon;

        txtActionName.text = Localize.GetValue("TXT_REST_ING", false);
        transform.position = mapUIDragonCoolTimeIcon.transform.position;
        StartCoroutine( ActionDragonTimeCheck(mapDragon.DragonInfo.cEt) );
    }

    public override void OnButtonUI()
    {
        // The price charged is the last value computed by the timer. On success the action case
        // completes the dragon's action with that cost, and the rest case ends the cool time and
        // hides the cool-time icon. On failure the missing amount is shown in UILackOfCash. The
        // popup hides in every case.
        if ( SingletoneObject<UserManager>.Instance.DecreaseCash(CurCashCost) )
        {
            if ( null != mapUIDragonActionIcon )
            {
                mapDragon.DragonActionComplete(CurCashCost);
                mapUIDragonActionIcon = null;
            }
            else if ( null != mapUIDragonCoolTimeIcon )
            {
                mapDragon.EndDragonCoolTime(CurCashCost);
                mapUIDragonCoolTimeIcon.Hide();
                mapUIDragonCoolTimeIcon = null;
            }
        }
        else
        {
            SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(CurCashCost));
        }

        Hide();
    }
}
