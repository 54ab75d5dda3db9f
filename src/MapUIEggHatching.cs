/*
 * Shows the countdown until a summoning building's egg hatches, using eggInfo.et as the end time.
 * SetData or OnEnable starts SetTimer, which writes the remaining time each frame. When the time
 * runs out, it asks the building to recheck its icons and hides this UI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIEggHatching)
    , PrefabPath = "MapUIEggHatching"
    )]

public class MapUIEggHatching : MapUIBehaviour
{
    private MapDragonSummon mapDragonSummon = null;
    private int nRemainTime = 0;

    [Header("[MapUIEggHatching]")]
    public Text txtTime;

    /// <summary>
    /// Zero when no summon building or egg is set, which counts as already finished.
    /// </summary>
    public int EndTime
    {
        get
        {
            int nEndTime = 0;
            if ( null != mapDragonSummon && null != mapDragonSummon.eggInfo )
            {
                nEndTime = mapDragonSummon.eggInfo.et;
            }

            return nEndTime;
        }
    }

    IEnumerator SetTimer()
    {             
        while (EndTime > WebManager.ServerTimeForPregress)
        {
            nRemainTime = EndTime - WebManager.ServerTime;
            txtTime.text = CommonHelper.ConvertTimeToClock( "{0}:{1}:{2}" , nRemainTime );

            yield return null;
        }
        
        mapBuilding.CheckIconCondition();
        Hide();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (EndTime > WebManager.ServerTime)
        {
            gameObject.SetActive(true);
            StartCoroutine(SetTimer());
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
    }

    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);

        // The building must be a MapDragonSummon; the cast throws for any other building type.
        mapDragonSummon = (MapDragonSummon)mapBuilding;

        if ( EndTime <= WebManager.ServerTime )
        {
            Hide();
        }

        else
        {
            gameObject.SetActive(true);
            StartCoroutine(SetTimer());
        }
    }
}
