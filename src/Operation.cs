/*
 * Builds the game's server requests and hands each one to the WebManager singleton. Every method
 * creates a WebRequestBody from an EOpCode group and an integer sub-number, adds named fields, and
 * passes it to WebManager.Request with boolean flags. Field values come from parameters or from
 * shared state read at call time (UserPrefs, DevicePrefs, UserManager.USER and OTHER_USER,
 * DataManager, SocialManager), so that state must already hold the intended values when a method
 * runs. Several read methods take an optional uNo and fall back to the current user's number when
 * it is null. Some methods return the request's APIKey after sending. No method here reads the
 * server's reply, and the class keeps no fields of its own.
 */
using System;
using UnityEngine;

public class Operation
{
    /// <summary>
    /// Reports the build platform together with the server the client is connected to. The "stage"
    /// value is whatever Convert.ToInt32 yields for WebManager.ConnectedServer at the moment of the
    /// call, so a change to that static made before calling is picked up.
    /// </summary>
    public static void ServerAddress()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 0);
        request.Add("platform", Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING);
        request.Add("stage", Convert.ToInt32(WebManager.ConnectedServer));
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only DataManager.DBUpdateTime under "last". That timestamp has to be current before
    /// this runs; whatever it holds, including a default value, is sent as it is.
    /// </summary>
    public static void CfgCheck()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 1);
        request.Add("last", DataManager.DBUpdateTime);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Asks for one named table. Unlike CfgCheck, the "last" time comes from the caller instead of
    /// DataManager, so each table can be requested with its own timestamp.
    /// </summary>
    public static void CfgDownload(string tableName, int lastTime)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 2);
        request.Add("name", tableName);
        request.Add("last", lastTime);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the same platform field as ServerAddress, but "stage" is the fixed string "Release"
    /// rather than the connected server. The stage sent here therefore does not follow
    /// WebManager.ConnectedServer.
    /// </summary>
    public static void BundleList()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 5);
        request.Add("platform", Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING);
        request.Add("stage", "Release");
        // This is the only call in the class that passes a fourth argument (true) to Request;
        // every other method uses the three-argument form.
        SingletoneObject<WebManager>.Instance.Request(request, false, false, true);
    }

    /// <summary>
    /// Carries no fields, so the server receives only the Initialize group and this sub-number.
    /// </summary>
    public static void BundleListUpdate()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 6);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Like BundleListUpdate, this sends no payload beyond the group and sub-number, and it passes
    /// false for both flags.
    /// </summary>
    public static void RefreshServerTime()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 9);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Copies each ClientLogInfo member into a key of the same name, one Add per member. A member
    /// added to ClientLogInfo later is not sent until a matching Add is written here.
    /// </summary>
    public static void ReqClientLog(ClientLogInfo clientLogInfo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 10);
        request.Add("uNo", clientLogInfo.uNo);
        request.Add("device", clientLogInfo.device);
        request.Add("os", clientLogInfo.os);
        request.Add("osVer", clientLogInfo.osVer);
        // The cast to object makes overload resolution pick an Add overload that accepts object,
        // rather than one matching the declared type of the type member.
        request.Add("type", (object)clientLogInfo.type);
        request.Add("title", clientLogInfo.title);
        request.Add("callstack", clientLogInfo.callstack);
        request.Add("file", clientLogInfo.file);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends no fields under the Initialize group. EditBuildingSave uses the next sub-number and
    /// adds the data.
    /// </summary>
    public static void EditBuilding()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 30);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// The JSON text goes out unchanged under "bd". This method neither builds nor checks it, so
    /// the caller must serialize the data before calling.
    /// </summary>
    public static void EditBuildingSave(string jsonData)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Initialize, 31);
        request.Add("bd", jsonData);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// The account type is sent as the integer value of the ESocial enum, so renumbering that enum
    /// changes what the server receives. The "aid" and "adid" strings are passed through as given.
    /// </summary>
    public static void CreateAccount(ESocial AccountType, string aid, string adid)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 1);
        request.Add("at", (int)AccountType);
        request.Add("adid", adid);
        request.Add("aid", aid);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Takes every value from stored preferences rather than from parameters: the user number and
    /// registration time come from UserPrefs, and the nation and language codes come from
    /// DevicePrefs. These values have to be saved before login is called.
    /// </summary>
    public static void Login()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 2);
        request.Add("uNo", UserPrefs.GetInt(EUserPrefs.USER_NO));
        request.Add("rt", UserPrefs.GetInt(EUserPrefs.USER_REGIST_TIME));
        request.Add("uc", DevicePrefs.GetString(EDevicePrefs.NATION_CODE));
        // "KO" is passed as the second argument to GetString for the language code; the nation
        // code lookup above passes no second argument.
        request.Add("ul", DevicePrefs.GetString(EDevicePrefs.LANGUAGE_CODE, "KO"));

        // Starts out empty so that "pt" is never null. If the SocialManager token is null or
        // empty, the empty string is sent; otherwise the token itself is sent. For example, a null
        // token yields "pt" = "".
        string fireBaseMessageToken = string.Empty;
        // The token property is read twice, once for this check and once for the copy below.
        if (!string.IsNullOrEmpty(SingletoneObject<SocialManager>.Instance.FireBaseMessageToken))
        {
            fireBaseMessageToken = SingletoneObject<SocialManager>.Instance.FireBaseMessageToken;
        }

        request.Add("pt", fireBaseMessageToken);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the same three fields as CreateAccount but reads no stored user state, so no saved
    /// USER_NO is involved.
    /// </summary>
    public static void FindAccount(ESocial AccountType, string aid, string adid)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 3);
        request.Add("at", (int)AccountType);
        request.Add("aid", aid);
        request.Add("adid", adid);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Links the social identity given by at and aid to the stored USER_NO. Unlike CreateAccount
    /// and FindAccount, it sends no "adid" field.
    /// </summary>
    public static void RegisterAccount(ESocial AccountType, string aid)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 4);
        request.Add("uNo", UserPrefs.GetInt(EUserPrefs.USER_NO));
        request.Add("at", (int)AccountType);
        request.Add("aid", aid);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Takes the account type as a raw int rather than ESocial, so the caller supplies the numeric
    /// value directly. The stored user number is added as the first field.
    /// </summary>
    public static void PlatformUserChange(int at, string aid)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 5);
        request.Add("uNo", UserPrefs.GetInt(EUserPrefs.USER_NO));
        request.Add("at", at);
        request.Add("aid", aid);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the stored user number and a raw int account type, with no aid.
    /// </summary>
    public static void DisConnectPlatform(int _at)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 6);
        request.Add("uNo", UserPrefs.GetInt(EUserPrefs.USER_NO));
        request.Add("at", _at);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields at all under the Account group, not even the user number.
    /// </summary>
    public static void MaxlevelInit()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Account, 99);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the given uNo when it has a value, and otherwise the USER_NO stored in UserPrefs. For
    /// example, UserInfo(42) sends 42, while UserInfo() sends the saved number. This fallback
    /// differs from MapData and the other optional-uNo readers, which use UserManager.USER.uNo
    /// instead.
    /// </summary>
    public static void UserInfo(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.UserBase, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserPrefs.GetInt(EUserPrefs.USER_NO));
        }

        // Passes true as the second Request flag, as every method in this class that has an
        // optional uNo does.
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }


    /// <summary>
    /// Sends only the coin count under "cCnt". No price or cash amount is included, and the count
    /// is not range-checked here.
    /// </summary>
    public static void UserInfoBuyCoinWithCash(int coin)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.UserBase, 2);
        request.Add("cCnt", coin);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// The thumbnail string is sent exactly as given, with no validation in this method.
    /// </summary>
    public static void UserInfoChangeThumbnail(string thumbnail)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.UserBase, 4);
        request.Add("thumbnail", thumbnail);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// The nickname is sent exactly as given; any length or content rule has to be applied by the
    /// caller or by the server.
    /// </summary>
    public static void UserInfoChangeName(string nick)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.UserBase, 5);
        request.Add("nick", nick);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Falls back to UserManager.USER.uNo when uNo is null, so the current user object must already
    /// be loaded. Passing a number sends that number instead.
    /// </summary>
    public static void MapData(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Map, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }

        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// The map string is sent under "map" exactly as the caller built it.
    /// </summary>
    public static void MapChangeTileData(string mapData)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Map, 2);
        request.Add("map", mapData);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the grid position and rt taken from ExtendMapInfo, passes true for both Request flags,
    /// then returns the request's APIKey as read after Request has been called.
    /// </summary>
    public static long MapExtendMap(ExtendMapInfo extendMapInfo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Map, 3);
        request.Add("posX", extendMapInfo.posX);
        request.Add("posY", extendMapInfo.posY);
        request.Add("rt", extendMapInfo.rt);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
        return request.APIKey;
    }

    /// <summary>
    /// Uses the same fields and flags as MapExtendMap; the two methods differ only in the
    /// sub-number.
    /// </summary>
    public static long MapExtendMapBuy(ExtendMapInfo extendMapInfo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Map, 4);
        request.Add("posX", extendMapInfo.posX);
        request.Add("posY", extendMapInfo.posY);
        request.Add("rt", extendMapInfo.rt);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
        return request.APIKey;
    }

    /// <summary>
    /// Sends the expansion index together with the caller's cash amount. The amount is whatever the
    /// caller computed; it is not checked here.
    /// </summary>
    public static void MapExtendImmediatelyComplete(int eIdx, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Map, 5);
        request.Add("eIdx", eIdx);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the expansion index, with no cash field, unlike MapExtendImmediatelyComplete.
    /// </summary>
    public static void MapExtendComplete(int eIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Map, 6);
        request.Add("eIdx", eIdx);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Forwards useBundling as the second Request flag. The flag defaults to false, and no fields
    /// are added.
    /// </summary>
    public static void Storage(bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Storage, 1);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, false);
    }

    /// <summary>
    /// Passes true only as the third flag, as do StorageUpgradeUseCash, StorageBuyItem and
    /// StorageSellItem.
    /// </summary>
    public static void StorageUpgrade()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Storage, 2);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    public static void StorageUpgradeUseCash()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Storage, 3);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends the item number and count as given. A zero or negative count is not rejected in this
    /// method.
    /// </summary>
    public static void StorageBuyItem(int itemNo, int itemCnt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Storage, 4);
        request.Add("iNo", itemNo);
        request.Add("iCnt", itemCnt);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Uses the same keys as StorageBuyItem; the sub-number is the only difference between the two.
    /// </summary>
    public static void StorageSellItem(int itemNo, int itemCnt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Storage, 5);
        request.Add("iNo", itemNo);
        request.Add("iCnt", itemCnt);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// When uNo is null, falls back to UserManager.USER.uNo, the same fallback MapData uses.
    /// </summary>
    public static void Building(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Building, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }

        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends the building number, position, rt and rtt from BuildingInfo, then returns the
    /// request's APIKey. Unlike the map extension calls, it passes false for both Request flags.
    /// </summary>
    public static long BuildingBuy(BuildingInfo info)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 2);
        request.Add("bNo", info.bNo);
        request.Add("px", info.px);
        request.Add("py", info.py);
        request.Add("rtt", info.rtt);
        request.Add("rt", info.rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends exactly the same fields as BuildingBuy; the two differ only in the sub-number.
    /// </summary>
    public static long BuildingBuyUseCash(BuildingInfo info)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 3);
        request.Add("bNo", info.bNo);
        request.Add("px", info.px);
        request.Add("py", info.py);
        request.Add("rtt", info.rtt);
        request.Add("rt", info.rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// Identifies an existing building by bIdx rather than by bNo, and sends only the new position
    /// and rtt, with no rt field. The second flag is true here, whereas BuildingStoreOut, which has
    /// the same field set, passes false.
    /// </summary>
    public static void BuildingMoveAndRotate(BuildingInfo info)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 4);
        request.Add("bIdx", info.bIdx);
        request.Add("px", info.px);
        request.Add("py", info.py);
        request.Add("rtt", info.rtt);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends the building index as a long together with the caller's cash amount, which is not
    /// checked here.
    /// </summary>
    public static void BuildingImmediatelyComplete(long bIdx, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 5);
        request.Add("bIdx", bIdx);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Carries a single "bIdx" field and no cash amount, just like BuildingCompleteUseCash; only
    /// the sub-number tells the two apart.
    /// </summary>
    public static void BuildingComplete(long buildIndex)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 6);
        request.Add("bIdx", buildIndex);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    public static void BuildingCompleteUseCash(long buildIndex)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 7);
        request.Add("bIdx", buildIndex);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only bIdx and rt from BuildingInfo, then returns the request's APIKey, which is read
    /// after Request has been called.
    /// </summary>
    public static long BuildingRebuilding(BuildingInfo info)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 8);
        request.Add("bIdx", info.bIdx);
        request.Add("rt", info.rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends only the building index; BuildingLevelUpUseCash sends the same field under the next
    /// sub-number.
    /// </summary>
    public static void BuildingLevelUp(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 10);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void BuildingLevelUpUseCash(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 11);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only bIdx. BuildingStoreOut reverses this action and also carries a position.
    /// </summary>
    public static void BuildingStore(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 12);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the same field set as BuildingMoveAndRotate (bIdx, px, py and rtt), but passes false
    /// for both flags.
    /// </summary>
    public static void BuildingStoreOut(BuildingInfo info)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 13);
        request.Add("bIdx", info.bIdx);
        request.Add("px", info.px);
        request.Add("py", info.py);
        request.Add("rtt", info.rtt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the building index, with both flags false.
    /// </summary>
    public static void BuildingSell(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 14);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the building index; the UseCash variant that follows differs only in its
    /// sub-number.
    /// </summary>
    public static void BuildingCollectionLevelUp(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 16);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void BuildingCollectionLevelUpUseCash(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Building, 17);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the building, the plant number and rt with the second flag set. The return value is
    /// the bIdx argument itself rather than request.APIKey, so callers get back the building index
    /// they passed in.
    /// </summary>
    public static long FieldPlant(long bIdx, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Field, 2);
        request.Add("bIdx", bIdx);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
        return bIdx;
    }

    /// <summary>
    /// Uses the same fields, flags and return value as FieldPlant under the next sub-number.
    /// </summary>
    public static long FieldPlantUseCash(long bIdx, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Field, 3);
        request.Add("bIdx", bIdx);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
        return bIdx;
    }

    /// <summary>
    /// Identifies the work by both the building index and qNo, and adds the caller's cash amount.
    /// </summary>
    public static void FieldImmediatelyComplete(long bIdx, long qNo, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Field, 4);
        request.Add("bIdx", bIdx);
        request.Add("qNo", qNo);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only qNo, without the building index, and sets the second flag.
    /// </summary>
    public static void FieldHarvest(long qNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Field, 5);
        request.Add("qNo", qNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Has the same shape as FieldPlant plus a "slot" field. Unlike FieldPlant, it returns the
    /// request's APIKey rather than bIdx.
    /// </summary>
    public static long FarmFeed(long bIdx, int slot, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Farm, 2);
        request.Add("bIdx", bIdx);
        request.Add("slot", slot);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends the same fields as FarmFeed but passes false as the second flag, whereas FarmFeed
    /// passes true.
    /// </summary>
    public static long FarmFeedUseCash(long bIdx, int slot, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Farm, 3);
        request.Add("bIdx", bIdx);
        request.Add("slot", slot);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends the building, slot, qNo and cash amount, with both flags false.
    /// </summary>
    public static void FarmImmediatelyComplete(long bIdx, int slot, long qNo, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Farm, 4);
        request.Add("bIdx", bIdx);
        request.Add("slot", slot);
        request.Add("qNo", qNo);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only qNo and sets the second flag, as MineAcquisition does. FactoryAcquisition passes
    /// false instead.
    /// </summary>
    public static void FarmAcquisition(long qNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Farm, 5);
        request.Add("qNo", qNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the building index; FarmAddSlotUseCash uses the next sub-number with the same
    /// field.
    /// </summary>
    public static void FarmAddSlot(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Farm, 6);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void FarmAddSlotUseCash(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Farm, 7);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Has no "slot" field, unlike the Farm and Mine production calls. It passes false for both
    /// flags and returns the APIKey.
    /// </summary>
    public static long FactoryProduction(long bIdx, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Factory, 2);
        request.Add("bIdx", bIdx);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends the same fields as FactoryProduction and returns the APIKey in the same way; only the
    /// sub-number differs.
    /// </summary>
    public static long FactoryProductionUseCash(long bIdx, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Factory, 3);
        request.Add("bIdx", bIdx);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends the building, qNo and cash amount, with both flags false.
    /// </summary>
    public static void FactoryImmediatelyComplete(long bIdx, long qNo, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Factory, 4);
        request.Add("bIdx", bIdx);
        request.Add("qNo", qNo);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only qNo, with both flags false.
    /// </summary>
    public static void FactoryAcquisition(long qNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Factory, 5);
        request.Add("qNo", qNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the building index.
    /// </summary>
    public static void FactoryAddSlot(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Factory, 6);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Has the same field set as FarmFeed (building, slot, plant number and rt), passes true as the
    /// second flag, and returns the APIKey.
    /// </summary>
    public static long MineProduction(long bIdx, int slot, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Mine, 2);
        request.Add("bIdx", bIdx);
        request.Add("slot", slot);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
        return request.APIKey;
    }

    /// <summary>
    /// Sends the same fields as MineProduction but passes false as the second flag.
    /// </summary>
    public static long MineProductionCash(long bIdx, int slot, int pNo, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Mine, 3);
        request.Add("bIdx", bIdx);
        request.Add("slot", slot);
        request.Add("pNo", pNo);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
        return request.APIKey;
    }

    /// <summary>
    /// The parameter named cash is sent under the key "uCash", the same key the other
    /// immediate-complete calls use.
    /// </summary>
    public static void MineImmediatelyComplete(long bIdx, int slot, long qNo, int cash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Mine, 4);
        request.Add("bIdx", bIdx);
        request.Add("slot", slot);
        request.Add("qNo", qNo);
        request.Add("uCash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only qNo and sets the second flag.
    /// </summary>
    public static void MineAcquisition(long qNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Mine, 5);
        request.Add("qNo", qNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the building index.
    /// </summary>
    public static void MineSlotAdd(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Mine, 6);
        request.Add("bIdx", bIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields, and both flags are false.
    /// </summary>
    public static void Delivery()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Delivery, 1);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the delivery index and the dragon index, both as long values.
    /// </summary>
    public static void DeliveryStart(long dIdx, long dragonIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Delivery, 2);
        request.Add("dIdx", dIdx);
        request.Add("dragonIdx", dragonIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the same fields as DeliveryStart; only the sub-number differs.
    /// </summary>
    public static void DeliveryStartUseCash(long dIdx, long dragonIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Delivery, 3);
        request.Add("dIdx", dIdx);
        request.Add("dragonIdx", dragonIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the delivery index with rt.
    /// </summary>
    public static void DeliveryDelete(long dIdx, int rt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Delivery, 4);
        request.Add("dIdx", dIdx);
        request.Add("rt", rt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the delivery index with the caller's cash amount, which is not checked here.
    /// </summary>
    public static void DeliveryImmediatelyRenewal(long dIdx, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Delivery, 5);
        request.Add("dIdx", dIdx);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields.
    /// </summary>
    public static void DeliveryShowAD()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Delivery, 6);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Falls back to UserManager.USER.uNo when uNo is null. Among the optional-uNo readers, this is
    /// the only one that passes true for both Request flags.
    /// </summary>
    public static void Airfield(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Airfield, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }

        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Sends only the ship number, with both flags false.
    /// </summary>
    public static void DockBuyShip(int sNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 2);
        request.Add("sNo", sNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void DockBuyShipUseCash(int sNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 3);
        request.Add("sNo", sNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the ship and box numbers with both flags false; the UseCash variant below passes true
    /// as the third flag.
    /// </summary>
    public static void DockAddShipBox(int sNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 4);
        request.Add("sNo", sNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void DockAddShipBoxUseCash(int sNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 5);
        request.Add("sNo", sNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends the ship and box numbers with both flags true, as DockItemStowageUseCash does.
    /// </summary>
    public static void DockItemStowage(int sNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 6);
        request.Add("sNo", sNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    public static void DockItemStowageUseCash(int sNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 7);
        request.Add("sNo", sNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Sends the ship number, rt and the caller's cash amount, with both flags true.
    /// </summary>
    public static void DockStartSail(int sNo, int rt, int cash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 8);
        request.Add("sNo", sNo);
        request.Add("rt", rt);
        request.Add("cash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Sends the ship number and cash amount, and passes true only as the third flag.
    /// </summary>
    public static void DockImmediatelyPort(int sNo, int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 9);
        request.Add("sNo", sNo);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the ship number.
    /// </summary>
    public static void DockCheckEvent(int sNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 10);
        request.Add("sNo", sNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// is_ad is an int that is sent as given, and bUseBundling is forwarded as the second Request
    /// flag.
    /// </summary>
    public static void DockGetReward(int sNo, int bNo, bool bUseBundling, int is_ad)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 11);
        request.Add("sNo", sNo);
        request.Add("bNo", bNo);
        request.Add("is_ad", is_ad);
        SingletoneObject<WebManager>.Instance.Request(request, bUseBundling, false);
    }

    /// <summary>
    /// Sends only the ship number and forwards bUseBundling as the second flag.
    /// </summary>
    public static void DockGetTreasure(int sNo, bool bUseBundling)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 12);
        request.Add("sNo", sNo);
        SingletoneObject<WebManager>.Instance.Request(request, bUseBundling, false);
    }

    /// <summary>
    /// Sends only the ship number and sets the second flag.
    /// </summary>
    public static void DockRequestNew(int sNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 13);
        request.Add("sNo", sNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Chooses whose dock to address from UserManager state. While IsVisitingFriendVillage is true,
    /// OTHER_USER.uNo is sent; otherwise the current user's own number is sent. For example, while
    /// visiting, the friend's number goes out, so OTHER_USER must be set before the visiting flag
    /// is relied on.
    /// </summary>
    public static void CheckDockHelpBox(int sNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Airfield, 14);
        request.Add("uNo", UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER.uNo : UserManager.USER.uNo);
        request.Add("sNo", sNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Falls back to UserManager.USER.uNo when uNo is null, and passes true as the second flag.
    /// </summary>
    public static void Bank(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Bank, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    public static void BankLevelUp(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Bank, 2);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    public static void BankLevelUpUseCash(long bIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Bank, 3);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// "bCoin" is UserManager.USER.bankCoin read at the moment of the call. A change made to that
    /// field after this call returns is not part of this request.
    /// </summary>
    public static void BankSaveCoin()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Bank, 4);
        request.Add("bCoin", UserManager.USER.bankCoin);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Reads bankCoin in the same way as BankSaveCoin, but passes true as the third flag.
    /// </summary>
    public static void BankCollectCoin()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Bank, 5);
        request.Add("bCoin", UserManager.USER.bankCoin);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends the same field and flags as BankCollectCoin under the next sub-number.
    /// </summary>
    public static void BankCollectCoinUseCash()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Bank, 6);
        request.Add("bCoin", UserManager.USER.bankCoin);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Carries no fields.
    /// </summary>
    public static void BankGetCountRefresh()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Bank, 7);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields, with both flags false.
    /// </summary>
    public static void Market()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Market, 1);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the cash amount, which the caller computes.
    /// </summary>
    public static void MarketRefreshCash(int uCash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Market, 2);
        request.Add("uCash", uCash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the market entry index as a long; the Cash variant that follows sends the same field.
    /// </summary>
    public static void BuyMarketItem(long mIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Market, 3);
        request.Add("mIdx", mIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void BuyMarketItemCash(long mIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Market, 4);
        request.Add("mIdx", mIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the slot count as given under "sCnt".
    /// </summary>
    public static void AddMarketSlot(int sCnt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Market, 5);
        request.Add("sCnt", sCnt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the count under "fCnt" instead of "sCnt", with the next sub-number.
    /// </summary>
    public static void AddMarketSlotFriend(int fCnt)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Market, 6);
        request.Add("fCnt", fCnt);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields.
    /// </summary>
    public static void SpiritShopListm()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.SpiritShop, 1);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the shop number and sale number, and passes true as the third flag.
    /// </summary>
    public static void SpiritShopPurchaseItem(int shopNo, int saleNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.SpiritShop, 2);
        request.Add("shopNo", shopNo);
        request.Add("saleNo", saleNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sits under the SpiritShop group with no fields, and passes true as the third flag.
    /// </summary>
    public static void PackageShop()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.SpiritShop, 3);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Falls back to UserManager.USER.uNo when uNo is null. It always adds "book", which defaults
    /// to 1 when the caller omits it.
    /// </summary>
    public static void Dragon(int? uNo = null, int book = 1)
    {
        var request = new WebRequestBody(EOpCode.Dragon, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }
        request.Add("book", book);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the dragon index.
    /// </summary>
    public static void DragonFirstReward(long dIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 2);
        request.Add("dIdx", dIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// The "cash" field is always present: a null cash is sent as 0, and a given value is sent
    /// unchanged. For example, DragonActionStart(5, 2) sends cash 0, while DragonActionStart(5, 2,
    /// 30) sends 30.
    /// </summary>
    public static void DragonActionStart(long dIdx, int aNo, int? cash = null)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 3);
        request.Add("dIdx", dIdx);
        request.Add("aNo", aNo);

        if (cash != null)
        {
            request.Add("cash", cash.Value);
        }
        else
        {
            request.Add("cash", 0);
        }

        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Uses the same null-to-zero rule for "cash" as DragonActionStart, but has no action number.
    /// </summary>
    public static void DragonActionEnd(long dIdx, int? cash = null)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 4);
        request.Add("dIdx", dIdx);
        if (cash != null)
        {
            request.Add("cash", cash.Value);
        }
        else
        {
            request.Add("cash", 0);
        }

        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the dragon index and sets the second flag.
    /// </summary>
    public static void DragonAddSpirit(long dIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 5);
        request.Add("dIdx", dIdx);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends the dragon index, building index and building slot, and sets the second flag.
    /// </summary>
    public static void DragonRegist(long dIdx, long bIdx, int bSlot)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 6);
        request.Add("dIdx", dIdx);
        request.Add("bIdx", bIdx);
        request.Add("bSlot", bSlot);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the dragon index; no building is named.
    /// </summary>
    public static void DragonUnregist(long dIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 7);
        request.Add("dIdx", dIdx);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Falls back to UserManager.USER.uNo when uNo is null, and has no "book" field, unlike Dragon.
    /// </summary>
    public static void DragonManagement(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Dragon, 8);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Takes an int dNo rather than the long dIdx used by the action calls, together with the skin
    /// number.
    /// </summary>
    public static void DragonSkin(int dNo, int skinNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 9);
        request.Add("dNo", dNo);
        request.Add("skinNo", skinNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the int dNo and the deco number.
    /// </summary>
    public static void DragonDecoSkin(int dNo, int decoNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 10);
        request.Add("dNo", dNo);
        request.Add("decoNo", decoNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the int dNo and the episode number.
    /// </summary>
    public static void DragonEpisodeReward(int dNo, int episodeNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 11);
        request.Add("dNo", dNo);
        request.Add("episodeNo", episodeNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }
    
    /// <summary>
    /// Sends the dragon index with a cash amount that is required here, unlike the nullable cash of
    /// the action calls.
    /// </summary>
    public static void DragonCoolTimeImmediatelyEnd(long dIdx, int cash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Dragon, 12);
        request.Add("dIdx", dIdx);
        request.Add("cash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields.
    /// </summary>
    public static void BattleInfomationInit()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Battle, 1);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the monster number.
    /// </summary>
    public static void CreateBattleMonster(int _mNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Battle, 2);
        request.Add("mNo", _mNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the monster number and the rKey string, which is passed through as given.
    /// </summary>
    public static void DropBattleItem(int _mNo, string _rKey)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Battle, 3);
        request.Add("mNo", _mNo);
        request.Add("rKey", _rKey);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Adds is_ad to the same pair of fields as DropBattleItem, and passes true as the third flag.
    /// </summary>
    public static void GetBattleReward(int _mNo, string _rKey, int _is_ad)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Battle, 4);
        request.Add("mNo", _mNo);
        request.Add("rKey", _rKey);
        request.Add("is_ad", _is_ad);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Always adds "mNo", defaulting to 0, after the uNo fallback to UserManager.USER.uNo.
    /// </summary>
    public static void Hatch(int mNo = 0, int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Hatch, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }
        request.Add("mNo", mNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends mNo and cash with both flags true.
    /// </summary>
    public static void TradeEgg(int mNo, int cash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 2);
        request.Add("mNo", mNo);
        request.Add("cash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Sends mNo, bNo and cash with both flags true.
    /// </summary>
    public static void InsertTradeNeedItem(int mNo, int bNo, int cash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 3);
        request.Add("mNo", mNo);
        request.Add("bNo", bNo);
        request.Add("cash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Sends the egg index and et, and passes true as the third flag.
    /// </summary>
    public static void AttachEgg(long eIdx, int et)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 4);
        request.Add("eIdx", eIdx);
        request.Add("et", et);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the egg index, and passes true as the third flag.
    /// </summary>
    public static void StartIncubate(long eIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 5);
        request.Add("eIdx", eIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Always sends "cash", which defaults to 0 when the caller omits it.
    /// </summary>
    public static void OpenEgg(long eIdx, int cash = 0)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 6);
        request.Add("eIdx", eIdx);
        request.Add("cash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the egg index, and passes true as the third flag.
    /// </summary>
    public static void DeleteEgg(long eIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 7);
        request.Add("eIdx", eIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    public static void GetMerchant(long eIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 8);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    public static void GetEgg(long eIdx)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 9);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Chooses uNo the same way as CheckDockHelpBox: the friend's number while visiting, otherwise
    /// the user's own number.
    /// </summary>
    public static void CheckEggDealHelpItem(int mNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Hatch, 10);
        request.Add("uNo", UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER.uNo : UserManager.USER.uNo);
        request.Add("mNo", mNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Falls back to UserManager.USER.uNo when uNo is null.
    /// </summary>
    public static void Animal(int? uNo = null)
    {
        var request = new WebRequestBody(EOpCode.Animal, 1);
        if (uNo != null)
        {
            request.Add("uNo", uNo.Value);
        }
        else
        {
            request.Add("uNo", UserManager.USER.uNo);
        }
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the animal number.
    /// </summary>
    public static void AnimalCenterReward(int aNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Animal, 2);
        request.Add("aNo", aNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Carries no fields.
    /// </summary>
    public static void Post()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Post, 1);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends only the post index, and passes true as the third flag.
    /// </summary>
    public static void PostGet(int _pIdx)
    {
        int pIdx = _pIdx;
        WebRequestBody request = new WebRequestBody(EOpCode.Post, 2);
        request.Add("pIdx", pIdx);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Forwards useBundling as the second flag and adds no fields.
    /// </summary>
    public static void Achieve(bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Achieve, 1);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, false);
    }

    /// <summary>
    /// Sends only the achievement number.
    /// </summary>
    public static void AchieveReward(int acNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Achieve, 2);
        request.Add("acNo", acNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Shares the Achieve group, with sub-number 4, and forwards useBundling like Achieve.
    /// </summary>
    public static void Statistics(bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Achieve, 4);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, false);
    }

    /// <summary>
    /// Sends the tutorial number and step as given, and sets the second flag.
    /// </summary>
    public static void TutorialSaveSequence(int tNo, int tSeq)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Tutorial, 1);
        request.Add("tNo", tNo);
        request.Add("tSeq", tSeq);
        SingletoneObject<WebManager>.Instance.Request(request, true, false);
    }

    /// <summary>
    /// Sends only the tutorial number, with both flags true.
    /// </summary>
    public static void TutorialComplete(int tNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Tutorial, 2);
        request.Add("tNo", tNo);
        SingletoneObject<WebManager>.Instance.Request(request, true, true);
    }

    /// <summary>
    /// Sends the event number and forwards useBundling as the second flag.
    /// </summary>
    public static void Event(int eNo, bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Event, 1);
        request.Add("eNo", eNo);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, false);
    }

    /// <summary>
    /// Sends the event number and day, and passes true as the third flag.
    /// </summary>
    public static void EventComplete(int eNo, int day)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Event, 2);
        request.Add("eNo", eNo);
        request.Add("day", day);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Every Social call in this class passes true as the third flag; this one also forwards
    /// useBundling as the second flag.
    /// </summary>
    public static void SocialFriendList(bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 1);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, true);
    }

    public static void SocialFindFriendList()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 2);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    public static void SocialHelpFriendList()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 3);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    public static void SocialAcceptFriendList()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 4);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    public static void SocialRequestFriendList()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 5);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends type, aNo and bNo; SocialGiveHelp sends the same three fields plus a target uNo.
    /// </summary>
    public static void SocialHelpRequest(int type, int aNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 6);
        request.Add("type", type);
        request.Add("aNo", aNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends the target user first, followed by the same type, aNo and bNo as SocialHelpRequest.
    /// </summary>
    public static void SocialGiveHelp(int uNo, int type, int aNo, int bNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 7);
        request.Add("uNo", uNo);
        request.Add("type", type);
        request.Add("aNo", aNo);
        request.Add("bNo", bNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the target user number.
    /// </summary>
    public static void SocialGiveGift(int uNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 8);
        request.Add("uNo", uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the target user number.
    /// </summary>
    public static void SocialGiveLike(int uNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 10);
        request.Add("uNo", uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the target user number.
    /// </summary>
    public static void SocialRequestFriend(int uNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 11);
        request.Add("uNo", uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends only the target user number.
    /// </summary>
    public static void SocialAcceptFriend(int uNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 12);
        request.Add("uNo", uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends the target user number with a type value.
    /// </summary>
    public static void SocialDeleteFriend(int uNo, int type)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 13);
        request.Add("uNo", uNo);
        request.Add("type", type);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// The friend list is sent as one string under "friends", and this method does not parse it.
    /// </summary>
    public static void SocialFaceBookFriendList(string FList)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 14);
        request.Add("friends", FList);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// The nickname is sent as given.
    /// </summary>
    public static void SocialSearchFriend(string nick)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 15);
        request.Add("nick", nick);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Looks uNo up in UserManager.USER.friends.friends. When a match is found, its social value is
    /// sent; when none is found, 0 is sent. For example, a uNo that is not in the list still
    /// produces a request, with social = 0.
    /// </summary>
    public static void SocialGetClover(int uNo)
    {
        FriendInfo findFriendInfo = SingletoneObject<UserManager>.Instance.GetFindFriendInfoObject(UserManager.USER.friends.friends, uNo);
        int social = 0;
        if (findFriendInfo != null) { social = findFriendInfo.social; }

        WebRequestBody request = new WebRequestBody(EOpCode.Social, 16);
        request.Add("uNo", uNo);
        request.Add("social", social);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sits under the Social group with no fields.
    /// </summary>
    public static void GachaLuckyHouse()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Social, 17);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Forwards useBundling as the second flag and adds no fields.
    /// </summary>
    public static void Quest(bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Quest, 1);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, false);
    }

    /// <summary>
    /// Sends only the quest number, and passes true as the third flag.
    /// </summary>
    public static void QuestReward(int qNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Quest, 3);
        request.Add("qNo", qNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Forwards useBundling as the second flag and adds no fields.
    /// </summary>
    public static void Daily(bool useBundling = false)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Daily, 1);
        SingletoneObject<WebManager>.Instance.Request(request, useBundling, false);
    }

    /// <summary>
    /// Sends the grade and cash amount, and passes true as the third flag.
    /// </summary>
    public static void DailyComplete(int grade, int cash)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Daily, 2);
        request.Add("grade", grade);
        request.Add("cash", cash);
        SingletoneObject<WebManager>.Instance.Request(request, false, true);
    }

    /// <summary>
    /// Sends "market" as the constant integer 1, which does not come from any parameter.
    /// </summary>
    public static void StartPurchase(int pNo, string pId)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Purchase, 1);
        request.Add("pNo", pNo);
        request.Add("pId", pId);
        request.Add("market", 1);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Forwards all eleven arguments unchanged, each under its own key. Here "market" is a string
    /// supplied by the caller, whereas StartPurchase sends an int under the same key.
    /// </summary>
    public static void CheckPurchase(int pNo, string pId, string type, string market, string price, string crCode, int status, string payload, string recipe, string signature, int isSandbox)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Purchase, 2);
        request.Add("pNo", pNo);
        request.Add("pId", pId);
        request.Add("type", type);
        request.Add("market", market);
        request.Add("price", price);
        request.Add("crCode", crCode);
        request.Add("status", status);
        request.Add("payload", payload);
        request.Add("recipe", recipe);
        request.Add("signature", signature);
        request.Add("isSandbox", isSandbox);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends UserManager's NextLevelRequireExp along with the user's own number under the Edit
    /// group. That value is read at call time, so it reflects the level the user has when the call
    /// is made.
    /// </summary>
    public static void UserLevelUp()
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Edit, 2);
        request.Add("exp", SingletoneObject<UserManager>.Instance.NextLevelRequireExp);
        request.Add("uNo", UserManager.USER.uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// The money type is sent as its integer enum value, together with the count and the user's own
    /// number.
    /// </summary>
    public static void UserGoodsUp(EMoneyType Type, int Count)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Edit, 3);
        request.Add("mType", (int)Type);
        request.Add("mCnt", Count);
        request.Add("uNo", UserManager.USER.uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the item number, the count and the user's own number under the Edit group.
    /// </summary>
    public static void UserItemAdd(int iNo, int Count)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Edit, 4);
        request.Add("iNo", iNo);
        request.Add("iCnt", Count);
        request.Add("uNo", UserManager.USER.uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

    /// <summary>
    /// Sends the dragon number and the user's own number under the Edit group.
    /// </summary>
    public static void UserDragonAdd(int dNo)
    {
        WebRequestBody request = new WebRequestBody(EOpCode.Edit, 5);
        request.Add("dNo", dNo);
        request.Add("uNo", UserManager.USER.uNo);
        SingletoneObject<WebManager>.Instance.Request(request, false, false);
    }

}
