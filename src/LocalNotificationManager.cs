/*
 * Schedules device notifications for timed game events, using one notification id per EPushType,
 * and stores a per-type opt-in flag in UserPrefs. SetAllLocalNotification records the server time
 * and walks the user's dragons, buildings, map expansions, flights and eggs, passing each end time
 * to SetNotification. SetNotification turns that end time into a millisecond delay, applies the
 * quiet-hours filter and keeps only the earliest pending notification per type. The bank type gets
 * its own delay, computed from free storage and population. Everything is scheduled when the app
 * pauses or this object is destroyed, and cancelled on resume or when the master toggle goes off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityCustomDebug;

public class LocalNotificationManager : SingletoneObject<LocalNotificationManager>
{
  /// <summary>
  /// Millisecond delay of the notification currently scheduled for each type, used to keep the
  /// earliest one because each type has a single platform id.
  /// </summary>
  Dictionary<EPushType, int> m_ReservationNotiDic = new Dictionary<EPushType, int>();
  
  #region Callback Functions
  
  /// <summary>
  /// Master toggle; switching it off also cancels everything already scheduled.
  /// </summary>
  public bool LocalNotificationState
  {
    get
    {
      return UserPrefs.GetBool(EUserPrefs.LOCAL_NOTIFICATION_STATE);
    }
    set
    {
      UserPrefs.SetBool(EUserPrefs.LOCAL_NOTIFICATION_STATE, value);
      
      if (value == false)
      {
        AllCancel();
      }
    }
  }
  
  /// <summary>
  /// Quiet-hours opt-in; it is always false while connected to EServer.NA, so no hour filter
  /// applies there.
  /// </summary>
  public bool NightNotificationState
  {
    get
    {
      if (WebManager.ConnectedServer == EServer.NA)
        return false;
      
      return UserPrefs.GetBool(EUserPrefs.PUSH_NIGHT, false);
    }
  }
  
  /// <summary>
  /// Maps the push type to the EUserPrefs member of the same name, and Enum.Parse throws if there
  /// is none. Every type defaults to enabled except PUSH_NIGHT, which defaults to disabled.
  /// </summary>
  public bool GetLocalNotificationState(EPushType eType)
  {
    var userprefs = (EUserPrefs)Enum.Parse(typeof(EUserPrefs), eType.ToString());
    
    // 야간 푸시 거부 설정 추가
    if (userprefs == EUserPrefs.PUSH_NIGHT)
      return UserPrefs.GetBool(userprefs, false);
    
    return UserPrefs.GetBool(userprefs, true);
  }
  
  public void SetLocalNotificationState(EPushType eType, bool value)
  {
    var userprefs = (EUserPrefs)Enum.Parse(typeof(EUserPrefs), eType.ToString());
    UserPrefs.SetBool(userprefs, value);
  }
  
  #endregion
  
  /// <summary>
  /// Server time in seconds, set by SetAllLocalNotification; SetNotification measures end times
  /// against it, so before the first set it compares against zero.
  /// </summary>
  int ServerTime = 0;
  
  public void SetNotification(EPushType eType, int et, int No = 0, bool Repeating = false)
  {
    if (GetLocalNotificationState(eType) == false)
      return;
    
    // Example: et 1100 with ServerTime 1000 gives 100000 ms, which the 5000 ms padding makes
    // 105000. An end time 5 seconds away or less is skipped.
    int sectime = (et - ServerTime) * 1000;
    if (sectime <= 5000)
      return;
    
    // 서버와의 시간차이를 고려하여 최초 5초는 무조건 추가하여 생산완료 몇초부터 적용
    sectime += 5000;
    
    // 야간 푸시 거부 설정
    if (NightNotificationState)
    {
      // Clock shifted nine hours ahead of UTC. The firing moment is kept only when its hour is 8
      // through 21, so 21:59 passes and 22:00 does not.
      DateTime now = DateTime.UtcNow.AddHours(9);
      var nowadd = now.AddMilliseconds(sectime);
      
      // 현재시간으로 계산해서 08시에서 21시 사이 예약 가능
      if (nowadd.Hour < 8 || nowadd.Hour > 21)
        return;
    }
    
    var msg = Localize.GetValue(eType.ToString(), false);
    var Notificationmsg = string.Empty;
    
    // The name is inserted only when the text has a placeholder and a number was given; otherwise
    // the raw text is used.
    if (msg.Contains("{0}") && No > 0)
      Notificationmsg = string.Format(msg, GetNoStr(eType, No));
    else 
      Notificationmsg = msg;
    
    // A later event replaces the scheduled notification only if it fires sooner, so each type
    // reports its first completion.
    if (m_ReservationNotiDic.ContainsKey(eType) == true)
    {
      if (m_ReservationNotiDic[eType] > sectime)
      {
        LocalNotification.CancelNotification((int)eType);
        m_ReservationNotiDic[eType] = sectime;
          
        if (Repeating)
          LocalNotification.SendRepeatingNotification((int)eType, sectime, 10 * 60 * 1000, "DragonVillageW", Notificationmsg, new Color32(255, 68, 68, 255), true, true, true, "app_icon", null, "default");
        else
          LocalNotification.SendNotification((int)eType, sectime, "DragonVillageW", Notificationmsg, new Color32(255, 68, 68, 255), true, true, true, "app_icon", null, "default");
      }
    }
    else
    {
      // Repeating notifications reissue every 10 minutes (600000 ms).
      m_ReservationNotiDic.Add(eType, sectime);
      if (Repeating)
        LocalNotification.SendRepeatingNotification((int)eType, sectime, 10 * 60 * 1000, "DragonVillageW", Notificationmsg, new Color32(255, 68, 68, 255), true, true, true, "app_icon", null, "default");
      else
        LocalNotification.SendNotification((int)eType, sectime, "DragonVillageW", Notificationmsg, new Color32(255, 68, 68, 255), true, true, true, "app_icon", null, "default");
    }
  }
  
  public void CancelNotification(EPushType eType)
  {
    LocalNotification.CancelNotification((int)eType);
    m_ReservationNotiDic.Remove(eType);
  }
  
  /// <summary>
  /// With nothing tracked, this cancels the fixed ids 1 through 8, reaching notifications this
  /// instance never recorded.
  /// </summary>
  public void AllCancel()
  {
    if (m_ReservationNotiDic.Count <= 0)
    {
      for (var i = 1; i < 9; ++i)
      {
        LocalNotification.CancelNotification(i);
      }
      return;
    }
    
    foreach (var key in m_ReservationNotiDic)
    {
      LocalNotification.CancelNotification((int)key.Key);
    }
    
    m_ReservationNotiDic.Clear();
  }
  
  /// <summary>
  /// Returns the localized name of config entry no; unlisted types or missing entries give an empty
  /// string.
  /// </summary>
  string GetNoStr(EPushType eType, int no)
  {
    var name = string.Empty;
    
    switch (eType)
    {
    case EPushType.PUSH_DRAGON:
      var Dragon = CfgDragon.Get(no);
      name = Dragon != null ? Dragon.LocalizeName : string.Empty;
      break;
    case EPushType.PUSH_HARVEST:
    case EPushType.PUSH_PRODUCT:
      var Product = CfgProduct.Get(no);
      name = Product != null ? Product.LocalizeName : string.Empty;
      break;
    case EPushType.PUSH_BUILD:
      var Build = CfgBuild.Get(no);
      name = Build != null ? Build.LocalizeName : string.Empty;
      break;
    default:
      break;
    }
    
    return name;
  }
  
  /// <summary>
  /// Needs UserManager.USER to be loaded. Each category is skipped when its type is disabled, and
  /// BuildingController schedules the field and production buildings itself from the time passed
  /// in.
  /// </summary>
  public void SetAllLocalNotification(int _ServerTime)
  {    
    ServerTime = _ServerTime;
    
    // 부화 완료
    if (GetLocalNotificationState(EPushType.PUSH_DRAGON) == true)
    {
      for (var i = 0; i < UserManager.USER.dragons.Count; i++)
      {
        SetNotification(EPushType.PUSH_DRAGON, UserManager.USER.dragons[i].aEt, UserManager.USER.dragons[i].dNo);
      }
    }
    
    // 밭 수확 가능
    if (GetLocalNotificationState(EPushType.PUSH_HARVEST) == true)
    {
      SingletoneObject<BuildingController>.Instance.SetNotificationProduct(EBuildingType.FIELD, ServerTime);
    }

    // 시설물 생산 완료
    if (GetLocalNotificationState(EPushType.PUSH_PRODUCT) == true)
    {
      SingletoneObject<BuildingController>.Instance.SetNotificationProduct(EBuildingType.MINE, ServerTime);
      SingletoneObject<BuildingController>.Instance.SetNotificationProduct(EBuildingType.FACTORY, ServerTime);
      SingletoneObject<BuildingController>.Instance.SetNotificationProduct(EBuildingType.FARM, ServerTime);
    }
    
    // 건물 건설 완료
    if (GetLocalNotificationState(EPushType.PUSH_BUILD) == true)
    {
      for (var i = 0; i < UserManager.USER.buildings.Count; i++)
      {
        SetNotification(EPushType.PUSH_BUILD, UserManager.USER.buildings[i].et, UserManager.USER.buildings[i].CfgBuild.no_re);
      }
    }
    
    // 맵 확장 가능
    if (GetLocalNotificationState(EPushType.PUSH_EXPAND) == true)
    {
      foreach (var MapLockInfo in SingletoneObject<BuildingController>.Instance.dtMapLockAreas)
      {
        SetNotification(EPushType.PUSH_EXPAND, MapLockInfo.Value.extendMapInfo.et);
      }
    }
    
    // 정기 비행
    if (GetLocalNotificationState(EPushType.PUSH_FLIGHT) == true)
    {
      for (var i = 0; i < UserManager.USER.airfieldInfo.Count; i++)
      {
        SetNotification(EPushType.PUSH_FLIGHT, UserManager.USER.airfieldInfo[i].et);
      }
    }
    
    // 알 부화 완료
    if (GetLocalNotificationState(EPushType.PUSH_HATCH) == true)
    {
      for (var i = 0; i < UserManager.USER.eggs.Count; i++)
      {
        SetNotification(EPushType.PUSH_HATCH, UserManager.USER.eggs[i].et);
      }
    }
    
    // 보물상자 생성
    if (UserManager.USER.buildings.FindIndex(d => d.bNo == 1008) == -1)
      return;
    
    // The bank estimate runs only when the user owns building 1008 and bank notifications are on.
    if (GetLocalNotificationState(EPushType.PUSH_BANK) == false)
      return;
    
    #region 보물상자 : 군부대, 마을광장 기준 최대인원수
    // Civilians are public buildings plus 30 and dragons are dragons owned plus 10; they are
    // capped against 41 and 49 below.
    int civilian_Set = SingletoneObject<BuildingController>.Instance.PublicBuildingCount + 30; // (+30)
    int maxpop_Set = 49;
    
    int dragon_Set = 0;
    if (SingletoneObject<DragonController>.Instance != null)
      dragon_Set = SingletoneObject<DragonController>.Instance.HaveDragonCount + 10; // (+10)
    else
      HDebug.LogError("여기 들어오면 안된다.");
    
    var Deposit  = UserManager.USER.bankInfo.cfgBankLv.max_store - UserManager.USER.bankInfo.bCoin;
    
    // Storage is already full, so notify 60 seconds after the server time.
    if (Deposit <= 0)
    {
      SetNotification(EPushType.PUSH_BANK, ServerTime + 60);
      return;
    }
    
    // Example: max_store 1000 and bCoin 0 give 0.999. With 39 dragons (49) and 11 public buildings
    // (41), both rates are 1, so time = ceil(0.999 × 150000) = 149850 and the notification is set
    // for ServerTime + 150150.
    var DepositRate = (float)(Deposit - 1) / UserManager.USER.bankInfo.cfgBankLv.max_store;
    // The 1.3 power makes low populations shrink the rate faster, which lengthens the estimate.
    var doragon_rate = Mathf.Pow(Mathf.Min(1.0f, dragon_Set / (float)maxpop_Set), 1.3f);
    var civili_rate = Mathf.Pow(Mathf.Min(1.0f, civilian_Set / 41f), 1.3f); // (41 = 가능만덩치 + 기본인원수(30))
    
    var standard = 150000;
    var result = Mathf.Ceil(DepositRate / doragon_rate / civili_rate * standard);
    int time = (int)result;
    #endregion
    
    SetNotification(EPushType.PUSH_BANK, ServerTime + (time + 300));
  }
  
  /// <summary>
  /// Schedules the full set before teardown so the notifications outlive this object.
  /// </summary>
  public override void OnDestroyObject()
  {
    SetAllLocalNotification(WebManager.ServerTime);
    
    base.OnDestroyObject();
  }
  
  /// <summary>
  /// Unity calls this on pause and resume. Pausing schedules everything from the current server
  /// time, and resuming cancels it all so nothing fires during play.
  /// </summary>
  void OnApplicationPause(bool pause)
  {
    if (pause)
    {
      SetAllLocalNotification(WebManager.ServerTime);
    }
    else
    {
      AllCancel();
    }
  }
}
