/*
 * Models one owned dragon, its action entries, and the account-wide record of owned skins,
 * decorations and episode rewards. DragonInfo keeps its fields in obscured types. It works out
 * busy state by finding its building through BuildingController, then reading the matching
 * airfield or delivery slot on UserManager.USER and comparing it with WebManager.ServerTime. IsUse
 * joins the flight, delivery, action and cooldown checks. DragonManagementInfo keys skin ownership
 * by the dragon number as a string and turns a repeated skin into one more spirit for the dragon's
 * attribute.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;


public class DragonInfo {

    public int uNo { get { return _uNo; } set { _uNo = value; } }
    ObscuredInt _uNo;
    public long dIdx { get { return _dIdx; } set { _dIdx = value; } }
    ObscuredLong _dIdx;
    public int dNo { get { return _dNo; } set { _dNo = value; } }
    ObscuredInt _dNo;
    public int first_reward { get { return _first_reward; } set { _first_reward = value; } }
    ObscuredInt _first_reward;
    public int lv { get { return _lv; } set { _lv = value; } }
    ObscuredInt _lv;
    public int soul { get { return _soul; } set { _soul = value; } }
    ObscuredInt _soul;
    public long bIdx { get { return _bIdx; } set { _bIdx = value; } }
    ObscuredLong _bIdx;
    public int bSlot { get { return _bSlot; } set { _bSlot = value; } }
    ObscuredInt _bSlot;
    public int cSt { get { return _cSt; } set { _cSt = value; } }
    ObscuredInt _cSt;
    public int cEt { get { return _cEt; } set { _cEt = value; } }
    ObscuredInt _cEt;

    public int aNo { get { return _aNo; } set { _aNo = value; } }
    ObscuredInt _aNo;
    public int aEt { get { return _aEt; } set { _aEt = value; } }
    ObscuredInt _aEt;

    public int skinNo { get { return _skinNo; } set { _skinNo = value; } }
    ObscuredInt _skinNo;

    public int decoNo { get { return _decoNo; } set { _decoNo = value; } }
    ObscuredInt _decoNo;



    /// <summary>
    /// Cached config, set by the constructors or filled lazily from dNo on first read.
    /// </summary>
    CfgDragon cfgDragon;
    public CfgDragon CfgDragon { get { if (cfgDragon == null) cfgDragon = CfgDragon.Get(dNo); return cfgDragon; } }

    /// <summary>
    /// Not cached: skinNo is looked up on every access, so SkinName, PrefixName and Rarity repeat
    /// the lookup and see a changed skinNo at once.
    /// </summary>
    public CfgDragonSkin CfgDragonSkin { get { return CfgDragonSkin.Get(skinNo); } }
    /// <summary>
    /// True if any of the four busy checks holds, while IsBehaviorState covers only the flight and
    /// delivery pair.
    /// </summary>
    public bool IsUse { get { return IsUseFlight || IsUseDelivery || IsUseAction || IsUseCoolTime; } }
    /// <summary>
    /// Only a dragon placed in building 1003 can be flying. A negative slot, a non-positive bIdx,
    /// an unknown building or any other building number gives false.
    /// </summary>
    public bool IsUseFlight
    {
        get
        {
            bool isUse = false;

            if (bSlot < 0)
                return isUse;

            BuildingInfo building = null;
            if (bIdx > 0)
                building = BuildingController.Instance.GetBuildingInfo(bIdx);

            if (building == null)
                return isUse;

            switch (building.bNo)
            {
                case 1003:       // 비행장
                    // Each airfield entry covers three dragon slots, so integer division maps the
                    // slot: bSlot 7 gives airfield index 2, and slots 0 to 2 all share index 0.
                    int slot = 0;
                    if (bSlot > 0)
                        slot = bSlot / 3;

                    if (UserManager.USER.airfieldInfo == null || UserManager.USER.airfieldInfo.Count <= 0 || slot >= UserManager.USER.airfieldInfo.Count)
                        return isUse;

                    // Busy while the airfield's end time is still ahead of server time, or while
                    // its stat is non-zero whatever the time.
                    isUse = UserManager.USER.airfieldInfo[slot].et > WebManager.ServerTime || UserManager.USER.airfieldInfo[slot].stat != 0;
                    break;
            }
            return isUse;
        }
    }
    /// <summary>
    /// Same building lookup as IsUseFlight but only for building 1001, where bSlot indexes
    /// Deliverys directly with no division.
    /// </summary>
    public bool IsUseDelivery
    {
        get
        {
            bool isUse = false;

            if (bSlot < 0)
                return isUse;

            BuildingInfo building = null;
            if (bIdx > 0)
                building = BuildingController.Instance.GetBuildingInfo(bIdx);

            if (building == null)
                return isUse;

            switch (building.bNo)
            {
                case 1001:       // 전령
                    // A null or empty list, or a slot past its end, counts as not busy instead of
                    // throwing.
                    if (UserManager.USER.Deliverys == null || UserManager.USER.Deliverys.Count <= 0 || bSlot >= UserManager.USER.Deliverys.Count)
                        return isUse;

                    isUse = UserManager.USER.Deliverys[bSlot].et > WebManager.ServerTime;
                    break;
            }
            return isUse;
        }
    }

    /// <summary>
    /// Any positive action number counts as busy; aEt is not checked here.
    /// </summary>
    public bool IsUseAction
    {
        get
        {
            bool isUse = false;
            if (aNo > 0)
                isUse = true;
            return isUse;
        }
    }

    /// <summary>
    /// Any positive cooldown end counts as busy, whether or not that time has already passed.
    /// </summary>
    public bool IsUseCoolTime
    {
        get
        {
            bool isUse = false;
            if (cEt > 0)
                isUse = true;
            return isUse;
        }
    }

    public bool IsBehaviorState
    {
        get
        {
            return IsUseFlight || IsUseDelivery;
        }
    }

    /// <summary>
    /// Placed means a positive building index and a non-negative slot; the constructors set bSlot
    /// to -1, so new dragons start unplaced.
    /// </summary>
    public bool IsRegisted
    {
        get
        {
            return bIdx > 0 && bSlot >= 0;
        }
    }

    public string SkinName
    {
        get
        {
            // Without a skin config, rarity 0 and skin number 0 are passed.
            if (CfgDragonSkin == null)
                return GameHelper.GetDragonSkinName(dNo, 0, 0);
            return GameHelper.GetDragonSkinName(dNo, CfgDragonSkin.rarity, CfgDragonSkin.no);
        }
    }

    public string PrefixName
    {
        get
        {
            if (CfgDragonSkin == null)
                return string.Empty;
            return Localize.GetValue(CfgDragonSkin.text_id_prefix, false);
        }
    }

    public int Rarity
    {
        get
        {
            // Defaults to rarity 1 when skinNo has no config.
            if (CfgDragonSkin == null)
                return 1;

            return CfgDragonSkin.rarity;
        }
    }

    /// <summary>
    /// Keyed by action number; the two config constructors set it to null, so callers must check it
    /// before use.
    /// </summary>
    public Dictionary<int, DragonActionInfo> action = new Dictionary<int, DragonActionInfo>();

    public DragonInfo()
    {
    }

    /// <summary>
    /// Builds an unplaced level-1 dragon for the current user with no server index yet (dIdx 0) and
    /// a default skin equal to the config's number.
    /// </summary>
    public DragonInfo(CfgDragon cfgDragon)
    {
        this.cfgDragon = cfgDragon;
        this.uNo = UserManager.USER.uNo;
        this.dIdx = 0;
        this.dNo = cfgDragon.no;
        this.first_reward = 0;
        this.lv = 1;
        this.soul = 0;
        this.bIdx = 0;
        this.bSlot = -1;
        aNo = 0;
        aEt = 0;
        skinNo = cfgDragon.no;
        decoNo = 0;
        this.action = null;
    }
    /// <summary>
    /// Same defaults as the config constructor but with a known server index; the config comes from
    /// CfgDragon.Get(dNo), and skinNo is read from it.
    /// </summary>
    public DragonInfo(long didx, int dNo)
    {
        this.cfgDragon = CfgDragon.Get(dNo);
        this.uNo = UserManager.USER.uNo;
        this.dIdx = didx;
        this.dNo = dNo;
        this.first_reward = 0;
        this.lv = 1;
        this.soul = 0;
        this.bIdx = 0;
        this.bSlot = -1;
        aNo = 0;
        aEt = 0;
        skinNo = cfgDragon.no;
        decoNo = 0;
        this.action = null;
    }

    /// <summary>
    /// Copies state but resets first_reward to 0, leaves cSt and cEt at 0, and shares the same
    /// action dictionary, so edits to actions show in both objects.
    /// </summary>
    public DragonInfo(DragonInfo dragonInfo)
    {
        this.cfgDragon = dragonInfo.cfgDragon;
        this.uNo = dragonInfo.uNo;
        this.dIdx = dragonInfo.dIdx;
        this.dNo = dragonInfo.dNo;
        this.first_reward = 0;
        this.lv = dragonInfo.lv;
        this.soul = dragonInfo.soul;
        this.bIdx = dragonInfo.bIdx;
        this.bSlot = dragonInfo.bSlot;
        this.aNo = dragonInfo.aNo;
        this.aEt = dragonInfo.aEt;
        this.skinNo = dragonInfo.skinNo;
        this.decoNo = dragonInfo.decoNo;
        this.action = dragonInfo.action;

    }

    /// <summary>
    /// Equality is by dIdx alone, so two dragons that both still have index 0 compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        DragonInfo other = (DragonInfo)obj;
        return dIdx == other.dIdx;
    }

    /// <summary>
    /// Every instance hashes to 1, so hashed collections put all dragons in one bucket and tell
    /// them apart only by Equals on dIdx.
    /// </summary>
    public override int GetHashCode()
    {
        return 1;
    }

}


public class DragonActionInfo
{
    /// <summary>
    /// Each value sits in a private obscured auto-property, with a plain int or string wrapper for
    /// callers; Key exposes no for dictionary use.
    /// </summary>
    private ObscuredInt _no { get; set; }
    public int no { get { return _no; } set { _no = value; } }
    private ObscuredString _text_id { get; set; }
    public string text_id { get { return _text_id; } set { _text_id = value; } }
    private ObscuredInt _type { get; set; }
    public int type { get { return _type; } set { _type = value; } }
    private ObscuredInt _rarity { get; set; }
    public int rarity { get { return _rarity; } set { _rarity = value; } }
    private ObscuredInt _complete_time { get; set; }
    public int complete_time { get { return _complete_time; } set { _complete_time = value; } }
    private ObscuredInt _ticket_qty { get; set; }
    public int ticket_qty { get { return _ticket_qty; } set { _ticket_qty = value; } }
    private ObscuredInt _target_type { get; set; }
    public int target_type { get { return _target_type; } set { _target_type = value; } }
    private ObscuredInt _target_no { get; set; }
    public int target_no { get { return _target_no; } set { _target_no = value; } }
    private ObscuredInt _target_shortcut_idx { get; set; }
    public int target_shortcut_idx { get { return _target_shortcut_idx; } set { _target_shortcut_idx = value; } }
    public List<RewardInfo> reward = new List<RewardInfo>();

    public int Key { get { return no; } }
}



public class DragonManagementInfo
{
    /// <summary>
    /// Keyed by dNo as a decimal string; it must be assigned before AddDragonSkin, which never
    /// creates it.
    /// </summary>
    public Dictionary<string, List<int>> skin;
    /// <summary>
    /// Appends a skin not yet owned. A skin already owned instead adds 1 to UserManager.USER.spirit
    /// at the dragon's attribute index, so adding skin 12 twice for dragon 3 raises that
    /// attribute's spirit by one.
    /// </summary>
    public void AddDragonSkin(int dNo, int skinNo)
    {
        string key = dNo.ToString();
        if (skin.ContainsKey(key))
        {
            if (!skin[key].Contains(skinNo))
                skin[key].Add(skinNo);
            else
            {
                int rarity = CfgDragonSkin.Get(skinNo).rarity;
                int attribute = CfgDragon.Get(dNo).attribute;
                UserManager.USER.spirit[attribute] += 1;
            }
        }
        else
        {
            // The first skin for a dragon creates its list.
            skin.Add(dNo.ToString(), new List<int>());
            skin[key].Add(skinNo);
        }
    }
    public bool IsVaildSkin(int dNo, int skinNo)
    {
        // Skin 0 counts as always owned, even when the dictionary is null.
        if (skinNo == 0)
            return true;
        if (skin == null)
            return false;
        string key = dNo.ToString();
        return skin.ContainsKey(key) && skin[key].Contains(skinNo);
    }

    public List<int> deco = null;
    /// <summary>
    /// Creates the list on first use and ignores duplicates.
    /// </summary>
    public void AddDecoSkin(int decoNo)
    {
        if (deco == null)
            deco = new List<int>();
        if (deco.Contains(decoNo))
            return;

        deco.Add(decoNo);
    }
    public bool IsVaildDecoSkin(int decoNo)
    {
        // Deco 0 counts as always valid, even with no list.
        if (decoNo == 0)
            return true;

        if (deco == null)
            return false;

        return deco.Contains(decoNo);
    }

    public List<int> episode = null;
    /// <summary>
    /// Ignores repeats; the episode list must already exist.
    /// </summary>
    public void AddEpsiodeReward(int episodeNo)
    {
        if (episode.Contains(episodeNo))
            return;

        episode.Add(episodeNo);
    }

    /// <summary>
    /// A null list means no episode has been rewarded yet.
    /// </summary>
    public bool IsEpisodeRewarded(int episodeNo)
    {
        if (episode == null)
            return false;
        return episode.Contains(episodeNo);
    }
}
