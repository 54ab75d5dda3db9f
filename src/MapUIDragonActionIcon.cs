/*
 * Shows a dragon's current action on the map as an icon with a fill bar, a countdown and a
 * notification mark, all read from the DragonInfo of the assigned mapDragon. UpdateUI picks the
 * action entry, sets the icon and either the running or the finished layout, then restarts two
 * coroutines. ActionProgress fills the bar and ActionEndCount writes the remaining time, and both
 * switch to the notification when the end time passes. Clicking while the action runs opens
 * MapUIImmediatelyComplete for this icon; clicking after it ends completes the action on the
 * dragon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIDragonActionIcon),
    PrefabPath = "MapUIDragonActionIcon",
    Order =60
    )]
public class MapUIDragonActionIcon : MapUIBehaviour
{
    /// <summary>
    /// Entry of DragonInfo.action for the current aNo; its complete_time is the action length used
    /// for the fill bar.
    /// </summary>
    public DragonActionInfo dragonActionInfo = null;

    public Image imgDragonBG = null;
    public Image imgDragon = null;
    public Image imgProgressBG = null;
    public Image imgProgress = null;
    public Image imgNoti = null;
    public Text txtActionEndTimer = null;

    /// <summary>
    /// Handles of the running coroutines, so UpdateUI can stop them before starting fresh ones.
    /// </summary>
    private Coroutine progressRoutine = null;
    private Coroutine endCountRoutine = null;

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

    protected override void OnEnable()
    {
        base.OnEnable();

        // Re-enabling restarts both coroutines only while the action end time aEt is still ahead
        // of the server time.
        if (DragonInfo != null && DragonInfo.aEt > WebManager.ServerTime)
        {
            if (DragonInfo != null && DragonInfo.action != null && DragonInfo.action.ContainsKey(DragonInfo.aNo))
            {
                dragonActionInfo = DragonInfo.action[DragonInfo.aNo];
            }
            else
            {
                UnityCustomDebug.HDebug.SLogError( "dragonActionInfo에 값을 넣지 못했습니다." );
            }

            progressRoutine = StartCoroutine(ActionProgress());
            endCountRoutine = StartCoroutine(ActionEndCount());
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        StopAllCoroutines();
    }

    IEnumerator ActionProgress()
    {
        // The end time is captured once, so a later change to aEt only takes effect after UpdateUI
        // restarts this coroutine.
        int rtTime = DragonInfo.aEt;
        while (rtTime > WebManager.ServerTime)
        {
            if (dragonActionInfo == null)
            {
                UnityCustomDebug.HDebug.SLogError( "dragonActionInfo 값이 null이다." );
            }
            else
            {
                // The start is the end minus the action length; for example, aEt 1000 and
                // complete_time 300 fill the bar from 700 to 1000.
                imgProgress.fillAmount = UIHelper.GetProgressAmount(rtTime - dragonActionInfo.complete_time, rtTime);
            }

            yield return null;
        }

        // After the end time, the shared action notification on UserManager is shown and the bar
        // is swapped for the notification mark.
        SingletoneObject<UserManager>.Instance.goActionNoti.SetActive(true);
        UIHelper.SetActive(imgProgress.transform.parent, false);
        UIHelper.SetActive(imgNoti, true);
    }

    public IEnumerator ActionEndCount()
    {
        int rtTime = DragonInfo.aEt;
        while (rtTime > WebManager.ServerTime)
        {
            // Yields before writing, so the text first changes one frame after the coroutine
            // starts.
            yield return null;
            txtActionEndTimer.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", rtTime - WebManager.ServerTime);
        }

        UIHelper.SetActive(txtActionEndTimer.transform.parent, false);
        UIHelper.SetActive(imgNoti, true);
    }

    public void SetActiveView(bool value)
    {
        imgDragonBG.enabled = value;
        imgDragon.enabled = value;
        imgProgressBG.enabled = value;
        imgProgress.enabled = value;
        imgNoti.enabled = value;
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

    public override void UpdateUI(object param = null)
    {
        base.UpdateUI(param);

        if (DragonInfo == null)
        {
            return;
        }

        imgDragon.sprite = GameHelper.GetDragonIcon(DragonInfo.dNo, DragonInfo.skinNo);
        if (DragonInfo.action != null && DragonInfo.action.ContainsKey(DragonInfo.aNo))
        {
            dragonActionInfo = DragonInfo.action[DragonInfo.aNo];
        }
        else
        {
            UnityCustomDebug.HDebug.SLogError( "DragonInfo.action 값이 null 또는 찾는 값이 비어 있다." );
        }

        if (DragonInfo.aEt <= WebManager.ServerTime)
        {
            UIHelper.SetActive(imgNoti, true);
            UIHelper.SetActive(imgProgress.transform.parent, false);
            UIHelper.SetActive(txtActionEndTimer.transform.parent, false);
        }
        else
        {
            UIHelper.SetActive(imgNoti, false);
            UIHelper.SetActive(imgProgress.transform.parent, true);
            UIHelper.SetActive(txtActionEndTimer.transform.parent, true);
        }

        SetActiveView(true);

        if (progressRoutine != null) StopCoroutine(progressRoutine);
        if (endCountRoutine != null) StopCoroutine(endCountRoutine);
        // StartCoroutine cannot run on an inactive object, so an icon set up while hidden relies
        // on OnEnable to start the timers.
        if (gameObject.activeInHierarchy && DragonInfo != null && DragonInfo.aEt > WebManager.ServerTime)
        {
            progressRoutine = StartCoroutine(ActionProgress());
            endCountRoutine = StartCoroutine(ActionEndCount());
        }
    }

    public override void OnButtonUI()
    {
        if ( DragonInfo != null && DragonInfo.aEt > WebManager.ServerTime )
        {
            SoundManager.Play(ESoundEffect.ACTION_ING);

            MapUIImmediatelyComplete mapUIImmediatelyComplete = null;
            // The popup is anchored to the building when one is set, otherwise to the dragon, and
            // is then handed this icon so it can read the dragon and position.
            if ( null != mapBuilding )
            {
                mapUIImmediatelyComplete = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIImmediatelyComplete>(mapBuilding);
            }
            else
            {
                mapUIImmediatelyComplete = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIImmediatelyComplete>(mapDragon);
            }

            mapUIImmediatelyComplete.SetActionIcon(this);
        }
        else
        {
            mapDragon.DragonActionComplete();
        }
    }
}
