/*
 * Shows a timed job over a map object: a fill bar, the remaining time, an instant-finish price and
 * a name. SetData picks the time source (an expansion area's extendMapInfo, a field's first queued
 * product, or the building's own info) and starts SetTimer. SetTimer refreshes the bar, timer and
 * price each frame until the end time passes, then hides the UI. SetManagedState also toggles the
 * price button and name, and tutorial 10000 hooks into step 74 and the timer's end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIProgressInfo)
    , PrefabPath = "MapUIProgressInfo"
    , IsManaged = true
    , NonManagedSetting = true
    )]

public class MapUIProgressInfo : MapUIBehaviour
{
    [Header("[MapUIProgressInfo]")]
    public Image imgProgress = null;
    public Text txtTime = null;

    [Space(10)]
    public UIButton btnPrice = null;
    public Text txtPrice = null;

    [Space(10)]
    public Text txtName = null;

    private Product product = null;
    private ExtendMapInfo extendInfo = null;
    private int nRemainTime = 0;

    private int nOldPrice = 0;
    private int nCurrPirce = 0;

    /// <summary>
    /// Takes rt from the product, then the expansion info, then the building info, using the first
    /// that is above zero, or 0 when none is.
    /// </summary>
    public int StartTime
    {
        get
        {
            //rt : 재생성 시간
            int nStartTime = 0;
            if (null != product && product.rt > 0)
            {
                nStartTime = product.rt;
            }
            else if (null != extendInfo && extendInfo.rt > 0)
            {
                nStartTime = extendInfo.rt;
            }
            else if (null != mapBuilding && null != mapBuilding.BuildingInfo && mapBuilding.BuildingInfo.rt > 0)
            {
                nStartTime = mapBuilding.BuildingInfo.rt;
            }

            return nStartTime;
        }
    }

    public int EndTime
    {
        get
        {
            //et : 종료시간
            int nEndTime = -1;
            // Same source order as StartTime; -1 means no source has an end time above zero.
            if (null != product && product.et > 0)
            {
                nEndTime = product.et;
            }
            else if (null != extendInfo && extendInfo.et > 0)
            {
                nEndTime = extendInfo.et;
            }
            else if (null != mapBuilding && null != mapBuilding.BuildingInfo && mapBuilding.BuildingInfo.et > 0)
            {
                nEndTime = mapBuilding.BuildingInfo.et;
            }

            return nEndTime;
        }
    }

    IEnumerator SetTimer()
    {
        while(EndTime > WebManager.ServerTimeForPregress)
        {
            imgProgress.fillAmount = UIHelper.GetProgressAmount(StartTime, EndTime);

            nRemainTime = EndTime - WebManager.ServerTime;
            txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", nRemainTime);
            
            // nOldPrice starts at 0, so a first price of 0 leaves the text as it was.
            nCurrPirce = GameHelper.CashPerSecond(nRemainTime);
            if (nCurrPirce != nOldPrice)
            {
                txtPrice.text = nCurrPirce.ToString();
                nOldPrice = nCurrPirce;
            }            

            yield return null;
        }

        // Moves tutorial 10000 to step 76 if it has not reached it yet.
        if (TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence < 76)
        {
            SingletoneObject<TutorialManager>.Instance.MoveSequence(76);
        }

        SetManagedState(false);
        Hide();
    }

    public void SetImmediateEvent(UIEventDelegate onButtonUIEvent)
    {
        // Replaces any earlier click handlers with the given one alone.
        ClearButtonUIEvent();
        m_OnButtonUIEvent += onButtonUIEvent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // A negative EndTime, meaning no source, neither hides nor starts the timer.
        if ( EndTime == 0 )
        {
            Hide();
        }
        else if (0 < EndTime)
        {
            StartCoroutine( SetTimer() );
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        StopAllCoroutines();

        // Sources are kept while time remains, so re-enabling resumes the same countdown; expired
        // ones are dropped.
        if (EndTime <= WebManager.ServerTime)
        {
            extendInfo = null;
            product = null;
        }
    }

    public override void SetManagedState( bool value )
    {
        base.SetManagedState(value);
        UIHelper.SetActive(btnPrice, value);
        UIHelper.SetActive(txtName, value);
    }

    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);

        // A building with no config is treated as an expansion lock area, and its name is left
        // blank.
        if(null == mapBuilding.CfgBuild)
        {
            MapLockArea temp = (MapLockArea)mapBuilding;
            extendInfo = temp.extendMapInfo;
            txtName.text = string.Empty;
        }
        else if (mapBuilding.CfgBuild.BuildingType == EBuildingType.FIELD)
        {
            // A field shows its first queued product; the product's config supplies the name.
            product = mapBuilding.BuildingInfo.qu[0];
            CfgProduct cfgPrdt = CfgProduct.Get(product.pNo);
            txtName.text = cfgPrdt.LocalizeName;
        }
        else
        {
            txtName.text = mapBuilding.CfgBuild.LocalizeName;
        }

        if( EndTime <= WebManager.ServerTime )
        {
            SetManagedState(false);
            Hide();
        }
        else
        {
            gameObject.SetActive(true);
            StartCoroutine( SetTimer() );
        }
    }

    public override void OnButtonUI()
    {
        base.OnButtonUI();

        if (TutorialManager.TutorialNo == 10000)
        {
            SingletoneObject<TutorialManager>.Instance.EndSequence();
        }
    }

    public override void Hide()
    {
        // Only a product-backed display turns managed state off and forgets its product on hide.
        if (product != null)
        {
            SetManagedState(false);
            product = null;
        }

        base.Hide();
    }

    public override void TutorialSequenceUpdate()
    {
        base.TutorialSequenceUpdate();
        if (TutorialManager.TutorialNo != 10000)
            return;

        switch (TutorialManager.TutorialSequence)
        {
            // In step 74 the price button is unlocked and the tutorial step is ended.
            case 74:
                btnPrice.TutorialUnlock();
                SingletoneObject<TutorialManager>.Instance.EndSequence();
                break;
        }
    }
}
