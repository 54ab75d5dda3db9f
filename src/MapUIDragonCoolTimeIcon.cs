/*
 * Shows a dragon's rest (cool-time) period on the map with a fill bar, a countdown and a looping
 * charge gauge. UpdateUI toggles the bar and timer by whether cEt is still ahead, then recreates
 * the Progress and ChargeGauge coroutines. Their enumerators are kept in fields so OnEnable can
 * resume them after the object was disabled. When the rest ends, Progress hides the icon and drops
 * both enumerators. Clicking during the rest opens MapUIImmediatelyComplete for this icon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIDragonCoolTimeIcon),
    PrefabPath = "MapUIDragonCoolTimeIcon",
    Order = 60
    )]
public class MapUIDragonCoolTimeIcon : MapUIBehaviour
{
    public Image[] imgGauge = null;
    public Image imgProgressBG = null;
    public Image imgProgress = null;
    public Text txtActionEndTimer = null;

    public DragonInfo DragonInfo
    {
        get
        {
            if (null == mapDragon)
            {
                return null;
            }
            return mapDragon.DragonInfo;
        }
    }

    /// <summary>
    /// Kept as IEnumerator objects rather than Coroutine handles, so the same enumerator can be
    /// passed to StartCoroutine again and continue where it stopped.
    /// </summary>
    IEnumerator m_IeProgress = null;
    IEnumerator m_IeChargeGauge = null;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (null != m_IeProgress)
            StartCoroutine(m_IeProgress);

        if (null != m_IeChargeGauge)
            StartCoroutine(m_IeChargeGauge);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Gauge segments are switched off; a resumed ChargeGauge relights them up to its own
        // index.
        for(int i=0; i< imgGauge.Length; i++)
        {
            UIHelper.SetActive(imgGauge[i], false);
        }
    }

    IEnumerator Progress()
    {
        // DragonInfo and cEt are re-read every frame, so a shortened or ended rest is picked up
        // without a restart.
        while (DragonInfo != null && DragonInfo.cEt > WebManager.ServerTime)
        {
            imgProgress.fillAmount = UIHelper.GetProgressAmount(DragonInfo.cSt, DragonInfo.cEt);
            txtActionEndTimer.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", DragonInfo.cEt - WebManager.ServerTime);
            yield return null;
        }

        UIHelper.SetActive(imgProgress.transform.parent, false);
        UIHelper.SetActive(txtActionEndTimer.transform.parent, false);

        Hide();

        // Nulling both fields keeps OnEnable from resuming finished timers.
        if (null != m_IeProgress)
        {
            StopCoroutine(m_IeProgress);
            m_IeProgress = null;
        }
        if (null != m_IeChargeGauge)
        {
            StopCoroutine(m_IeChargeGauge);
            m_IeChargeGauge = null;
        }
    }

    IEnumerator ChargeGauge()
    {
        // Starting at the length makes the first step clear all segments. With 3 segments the
        // cycle is clear, 1 lit, 2 lit, 3 lit, then clear again, one step every 0.3 seconds.
        int currIdx = imgGauge.Length;
        while (true)
        {
            if (currIdx >= imgGauge.Length)
            {
                currIdx = 0;
                for (int i = 0; i < imgGauge.Length; i++)
                {
                    UIHelper.SetActive(imgGauge[i], false);
                }
            }
            else
            {
                for (int i = 0; i <= currIdx; i++)
                {
                    UIHelper.SetActive(imgGauge[i], true);
                }                
                currIdx++;
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);
        UpdateUI();
    }

    public void SetDataPublicBuilding(MapBuilding mapBuilding, MapDragon mapDragon)
    {
        this.mapBuilding = mapBuilding;
        this.mapDragon = mapDragon;
        UpdateUI();
    }

    public override void UpdateUI( object param = null)
    {
        base.UpdateUI(param);

        if (DragonInfo == null)
        {
            return;
        }

        if (DragonInfo.cEt <= WebManager.ServerTime)
        {
            UIHelper.SetActive(imgProgress.transform.parent, false);
            UIHelper.SetActive(txtActionEndTimer.transform.parent, false);
        }
        else
        {
            UIHelper.SetActive(imgProgress.transform.parent, true);
            UIHelper.SetActive(txtActionEndTimer.transform.parent, true);
        }

        // Existing coroutines are stopped before new ones are created, so one pair runs; nothing
        // starts while the object is inactive.
        if (gameObject.activeInHierarchy && DragonInfo != null && DragonInfo.cEt > WebManager.ServerTime)
        {
            if(null != m_IeProgress)
            {
                StopCoroutine(m_IeProgress);
                m_IeProgress = null;
            }
            m_IeProgress = Progress();
            StartCoroutine(m_IeProgress);

            if (null != m_IeChargeGauge)
            {
                StopCoroutine(m_IeChargeGauge);
                m_IeChargeGauge = null;
            }
            m_IeChargeGauge = ChargeGauge();
            StartCoroutine(m_IeChargeGauge);
        }
    }

    public override void OnButtonUI()
    {
        if (DragonInfo.cEt > WebManager.ServerTime)
        {
            SoundManager.Play(ESoundEffect.ACTION_ING);
            MapUIImmediatelyComplete mapUIImmediatelyComplete = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIImmediatelyComplete>(mapDragon);
            mapUIImmediatelyComplete.SetCoolTimeIcon(this);
        }
    }
}
