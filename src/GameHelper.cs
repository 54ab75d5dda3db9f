/*
 * Turns game config numbers and state into loaded assets, display values and UI actions. Most
 * methods build a resource path or atlas sprite name from ids, attributes or rarities and load it
 * through the ResourceManager singleton, often retrying with a fixed sprite when the first lookup
 * returns null. Time helpers compare stored Unix-style seconds with WebManager.ServerTime to get
 * construction progress grades, refresh costs and timer text. UseShortcut hides a given UI and
 * passes a follow-up action that selects map objects or opens construction tabs. Two static fields
 * lazily cache store components found by GameObject name.
 */
using System;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;
using System.Linq;

/// <summary>
/// Static so the extension methods on MapTile, MapObject, Graphic and GameObject can live here; the
/// cached store references below persist for as long as the class stays loaded.
/// </summary>
public static class GameHelper
{
    public static Sprite GetAtlasSprite(string AtlasName, string name)
    {
        // The atlas name is prefixed with "UI/", so GetAtlasSprite("Depth2/Shop", "x") asks for
        // sprite "x" in atlas "UI/Depth2/Shop"; the other atlas helpers here rely on this prefix.
        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(string.Format("UI/{0}", AtlasName), name);
    }
    /// <summary>
    /// 건물 스프라이트 
    /// </summary>
    public static Sprite GetBuildingSprite(BuildingInfo info, CfgBuild cfgBuild, string SpriteName = "")
    {
        // A ShopType of 0 is treated as the special category; the enum value then becomes the
        // atlas folder through string formatting, so ShopType 0 loads from "Building/special", and
        // a number with no named member would format as its digits.
        EConstructionType type = (EConstructionType)((cfgBuild.ShopType == 0) ? (int)EConstructionType.special : cfgBuild.ShopType);
        Sprite sprite = null;

        // With et zero or negative the finished building art is used; otherwise only a
        // construction sprite can be returned.
        if (info.et <= 0)
        {
            if (type == EConstructionType.Collection)
            {
                // Collection buildings have one sprite per level, and the suffix is the level
                // minus one: no_re 1234 at lv 3 loads "1234_2".
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(string.Format("Building/{0}", type), string.Format("{0}_{1}", cfgBuild.no_re, info.lv - 1));
            }
            else
            {
                // The caller's SpriteName only replaces the no_re-based name for non-Collection
                // types.
                if (string.IsNullOrEmpty(SpriteName))
                {
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(string.Format("Building/{0}", type), cfgBuild.no_re.ToString());
                }
                else
                {
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(string.Format("Building/{0}", type), SpriteName);
                }
            }
        }
        else
        {
            // While et is positive and b_time is zero or less, no sprite is loaded and the method
            // returns null.
            if (cfgBuild.b_time > 0)
            {
                // The footprint is ordered larger side first, so 2x3 and 3x2 buildings share one
                // sprite; e.g. size 2x3 at grade 2 loads "Construction_3_2_2", with the grade from
                // GetGrade(rt, et).
                int x = (cfgBuild.size_x > cfgBuild.size_y) ? cfgBuild.size_x : cfgBuild.size_y;
                int y = (cfgBuild.size_x < cfgBuild.size_y) ? cfgBuild.size_x : cfgBuild.size_y;
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("Building/Construction", string.Format("Construction_{0}_{1}_{2}", x, y, GetGrade(info.rt, info.et)));
            }           
        }
        return sprite;
    }

    public static Spine.Unity.SkeletonDataAsset GetBuidlingSkeletonDataAsset(CfgBuild cfgBuild)
    {
        EConstructionType type = (EConstructionType)((cfgBuild.ShopType == 0) ? (int)EConstructionType.special : cfgBuild.ShopType);
        // no_re appears twice in the path: type special and no_re 1005 give
        // "Base/Atlas/Building/special/1005/1005_SkeletonData".
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Atlas/Building/{0}/{1}/{1}_SkeletonData", type, cfgBuild.no_re));
    }

    public static Sprite GetBuildingThumbnailSprite(CfgBuild cfgBuild)
    {
        EConstructionType type = (EConstructionType)((cfgBuild.ShopType == 0) ? (int)EConstructionType.special : cfgBuild.ShopType);
        string path = cfgBuild.no_re.ToString();
        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(string.Format("Building/{0}", type), path);
    }
    public static Sprite GetBuildingThumbnailSprite(int no_re)
    {
        // An unknown number yields a null config and so a null sprite instead of a load attempt.
        CfgBuild cfg = CfgBuild.Get(no_re);
        if(cfg != null)
        return GetBuildingThumbnailSprite(cfg);
        return null;     
    }
    public static Sprite GetDecoStandThumbnailSprite(CfgDeco cfgDeco)
    {
        //Base/DecoSkin/{장식엎드림번호}/stand
        return SingletoneObject<ResourceManager>.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/stand", cfgDeco.no));
    }

    public static Sprite GetDecoStandThumbnailSprite(int _no)
    {
        CfgDeco cfg = CfgDeco.Get(_no);
        if (cfg != null)
            return GetDecoStandThumbnailSprite(cfg);
        return null;
    }

    //////////////////////////// NEW ///////////////////////////
    public static Sprite GetItemSprite(int no)
    {
        // When no sprite exists under the item number, the fixed item sprite "4000" is returned
        // instead, so callers get null only if that one is absent too.
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Item", no.ToString());
        if (null == sprite)
        {
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Item", "4000");
        }
        return sprite;
    }
    public static Sprite GetIconSprite(int no)
    {
        // Same retry pattern as GetItemSprite, using icon "1" in the icon atlas.
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Icon", no.ToString());
        if (null == sprite)
        {
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Icon", "1");
        }
        return sprite;
    }

    public static Sprite GetCropSprite(int no, int grade)
    {
        // Zero or negative crop numbers return null without touching the resource manager;
        // otherwise the name is number and grade, e.g. "7_2".
        if (no <= 0)
            return null;
        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("Building/Agriculture", string.Format("{0}_{1}", no, grade));
    }

    /// <summary>
    /// Each Attribute 0–6 with Kind 0–2 picks one fixed color, and within an attribute Kind 0 to 2
    /// go from lighter to darker shades; any other Attribute or Kind leaves the result white.
    /// </summary>
    public static Color GetDragonAttributeColor(int Attribute, int Kind = 0)
    {
        Color color = Color.white;
        switch (Attribute)
        {
            case 0:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(255f, 217f, 63f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(218f, 147f, 46f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(157f, 83f, 17f, 255f);
                        break;
                }
                break;
            case 1:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(157f, 74f, 147f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(103f, 39f, 95f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(90f, 14f, 81f, 255f);
                        break;
                }
                break;
            case 2:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(72f, 173f, 201f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(1f, 135f, 179f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(30f, 71f, 111f, 255f);
                        break;
                }
                break;
            case 3:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(179f, 54f, 54f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(118f, 15f, 15f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(82f, 0f, 0f, 255f);
                        break;
                }
                break;
            case 4:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(179f, 122f, 47f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(115f, 73f, 16f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(96f, 55f, 0f, 255f);
                        break;
                }
                break;
            case 5:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(160f, 184f, 48f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(96f, 120f, 36f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(51f, 60f, 0f, 255f);
                        break;
                }
                break;
            case 6:
                switch (Kind)
                {
                    case 0:
                        color = CommonHelper.Color255(195f, 165f, 138f, 255f);
                        break;
                    case 1:
                        color = CommonHelper.Color255(115f, 89f, 71f, 255f);
                        break;
                    case 2:
                        color = CommonHelper.Color255(77f, 55f, 41f, 255f);
                        break;
                }
                break;
        }
        return color;
    }
    /// <summary>
    /// Each attribute maps to a pair of table colors, and isTextOutline picks the second of the
    /// pair; an unmatched attribute keeps Color10, the same as attribute 4's non-text outline.
    /// </summary>
    public static EColorTable GetDragonAttributeOutlineColor(int Attribute, bool isTextOutline = false)
    {
        EColorTable eColor = EColorTable.Color10;
        switch (Attribute)
        {
            case 0:
                eColor = EColorTable.Color20;
                if (isTextOutline)
                    eColor = EColorTable.Color21;
                break;
            case 1:
                eColor = EColorTable.Color18;
                if (isTextOutline)
                    eColor = EColorTable.Color19;
                break;
            case 2:
                eColor = EColorTable.Color16;
                if (isTextOutline)
                    eColor = EColorTable.Color17;
                break;
            case 3:
                eColor = EColorTable.Color14;
                if (isTextOutline)
                    eColor = EColorTable.Color15;
                break;
            case 4:
                eColor = EColorTable.Color10;
                if (isTextOutline)
                    eColor = EColorTable.Color11;
                break;
            case 5:
                eColor = EColorTable.Color12;
                if (isTextOutline)
                    eColor = EColorTable.Color13;
                break;
            case 6:
                eColor = EColorTable.Color100;
                if (isTextOutline)
                    eColor = EColorTable.Color111;
                break;
        }

        return eColor;
    }

    public static Spine.Unity.SkeletonDataAsset GetNpcSpine(int nNo)
    {
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Npc/{0}/npc_{0}_SkeletonData", nNo));
    }
    public static Spine.Unity.SkeletonDataAsset GetNpcShadowSpine(int nNo)
    {
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Npc/{0}/npc_{0}_shadow_SkeletonData", nNo));
    }
    public static Spine.Unity.SkeletonDataAsset GetDragonSpine(int dNo)
    {
        // Numbers above 6000 share the skeleton of the number 1000 lower: 6012 loads the data of
        // 5012, while 6000 itself is not shifted.
        int _dNo = ((dNo > 6000) ? (dNo - 1000) : (dNo));
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Dragon/{0}/dragon_{0}_SkeletonData", _dNo));
    }

    public static Spine.Unity.SkeletonDataAsset GetAnimalSpine(int group_no)
    {
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Animal/{0}/animal_{0}_SkeletonData", group_no));
    }

    public static Spine.Unity.SkeletonDataAsset GetBuildingSpine(int group_no)
    {
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Building/{0}/{0}_SkeletonData", group_no));
    }

    public static Sprite GetRandomEgg(int Attribute)
    {
        // The EDragonAttribute member name is lowercased into the sprite name, e.g.
        // EDragonAttribute.Fire gives "icon_egg_fire"; an undefined value formats as its digits.
        // The generic "icon_egg_all" is used when that lookup fails.
        string strAttribute = ((EDragonAttribute)Attribute).ToString().ToLower();
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonSummon", string.Format("icon_egg_{0}", strAttribute));
        if (sprite == null)
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonSummon", "icon_egg_all");

        return sprite;
    }
    /// <summary>
    /// 상인 아이콘
    /// </summary>
    public static Sprite GetMerchantIcon(int no)
    {
        // Unknown merchant numbers fall back to the "NPC201" sprite.
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/EggDeal", string.Format("NPC{0}",no));
        if(sprite == null)
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/EggDeal", "NPC201");
        return sprite;
    }

    /// <summary>
    /// 패키지 소환권 아이콘 
    /// </summary>
    public static Sprite GetPackageDragonsIcon(int Attribute)
    {
        string strAttribute = ((EDragonAttribute)Attribute).ToString().ToLower();
        // Unlike GetRandomEgg there is no retry, so a missing attribute sprite returns null.
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonSummon", string.Format("icon_package_dra{0}", strAttribute));

        return sprite;
    }

    public static Sprite GetDragonAttributeIcon(int attribute)
    {
        // Attribute icons are item sprites offset by 15, so attribute 2 loads item sprite "17",
        // and a missing one gets GetItemSprite's placeholder.
        return GetItemSprite(15 + attribute);
    }

    public static Sprite getEggOpenResultTitle(int kind)
    {
        // The kind number goes straight into the ribbon sprite name, e.g. kind 3 loads
        // "ribbon3_kor".
        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonSummon", string.Format("ribbon{0}_kor", kind));
    }

    /// <summary>
    /// GetDragon2DImage
    /// </summary>
    public static Sprite GetDragon2DImage(int dNo)
    {
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("char_{0}", dNo));
        // Applies the same 1000-lower mapping as GetDragonSpine, but only as a retry after the
        // exact "char_" sprite is missing: 6012 tries "char_6012", then "char_5012".
        if (sprite == null && dNo > 6000)
        {
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("char_{0}", (dNo - 1000)));
        }
        return sprite;
    }

    public static Sprite GetDragonEgg(int dNo)
    {
        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("egg_{0}", dNo));
    }

    public static Sprite GetDragonThumbnailSprite(int no)
    {
        SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("char_{0}", no));

        // A missing thumbnail is replaced by the fixed "char_5033" sprite.
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("char_{0}", no));
        if(null == sprite)
        {
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("char_{0}", 5033));
        }
        return sprite;
    }

    public static Sprite GetDragonIcon(int dNo, int skinNo = 0)
    {
        StringBuilder builder = new StringBuilder();
        // A skinNo of 0 means the base dragon icon; any other value names the icon by the skin,
        // e.g. dNo 5001 with skin 7001 loads "icon_7001".
        builder.AppendFormat("icon_{0}", skinNo == 0 ? dNo : skinNo);


        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Dragon", builder.ToString());
    }

    public static Sprite GetDragonStateIcon(DragonInfo dragonInfo)
    {
        // The checks run in a fixed precedence: aNo first, then bIdx, then cEt; when none applies
        // the wait icon stays.
        string path = "icon_dra_ing_wait";

        if (dragonInfo.aNo > 0)
        {
            path = "icon_dra_ing_action";
        }

        else if (dragonInfo.bIdx > 0)
        {
            // A dragon whose bIdx no longer resolves to a building falls back to the wait icon.
            BuildingInfo bInfo = SingletoneObject<BuildingController>.Instance.GetBuildingInfo(dragonInfo.bIdx);
            if (bInfo == null)
            {
                path = "icon_dra_ing_wait";
            }
            else
            {
                // Only buildings whose config no_re is 1001 or 1003 get a special icon, each gated
                // by the dragon's own flag; any other building leaves the initial wait icon.
                switch (CfgBuild.Get(bInfo.bNo).no_re)
                {
                    case 1001:
                        if (dragonInfo.IsUseDelivery)
                        {
                            path = "icon_dra_ing_delivery";
                        }
                        else
                        {
                            path = "icon_dra_ing_wait";
                        }
                        break;
                    case 1003:
                        if (dragonInfo.IsUseFlight)
                        {
                            path = "icon_dra_ing_airport";
                        }
                        else
                        {
                            path = "icon_dra_ing_wait";
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else if (dragonInfo.cEt > 0)
        {
            // The rest icon only shows while cEt is still later than server time; a past cEt keeps
            // the wait icon.
            if (dragonInfo.cEt > WebManager.ServerTime)
                path = "icon_dra_ing_rest";
        }

        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", path);
    }

    public static Sprite GetSpiritIcon(string strName)
    {
        StringBuilder builder = new StringBuilder();
        // The name is prefixed with "icon_", so "FIRE" loads "icon_FIRE" from the DragonManagement
        // atlas.
        builder.AppendFormat("icon_{0}", strName);

        return SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", builder.ToString());
    }

    public static Sprite GetSpiritIcon(int attribute)
    {
        StringBuilder sbAttribute = new StringBuilder();
        // Maps each attribute to an uppercase name for the overload above; an unmatched value
        // leaves the builder empty and so asks for "icon_".
        switch (attribute)
        {
            case (int)EDragonAttribute.Light:
                sbAttribute.Append("LIGHT");
                break;
            case (int)EDragonAttribute.Dark:
                sbAttribute.Append("DARK");
                break;
            case (int)EDragonAttribute.Aqua:
                sbAttribute.Append("AQUA");
                break;
            case (int)EDragonAttribute.Fire:
                sbAttribute.Append("FIRE");
                break;
            case (int)EDragonAttribute.Earth:
                sbAttribute.Append("EARTH");
                break;
            case (int)EDragonAttribute.Wind:
                sbAttribute.Append("WIND");
                break;
        }

        return GetSpiritIcon(sbAttribute.ToString());
    }

    public static int GetSpiritImageIndex(int attribute)
    {
        int idx = attribute;
        // Light through Wind map to 15 through 20; any other value is returned unchanged as its
        // own index.
        switch (attribute)
        {
            case (int)EDragonAttribute.Light:
                idx = 15;
                break;
            case (int)EDragonAttribute.Dark:
                idx = 16;
                break;
            case (int)EDragonAttribute.Aqua:
                idx = 17;
                break;
            case (int)EDragonAttribute.Fire:
                idx = 18;
                break;
            case (int)EDragonAttribute.Earth:
                idx = 19;
                break;
            case (int)EDragonAttribute.Wind:
                idx = 20;
                break;
        }

        return idx;
    }

    public static Sprite GetAttributeNameImage(int attribute)
    {
        Sprite sprite = null;
        // Picks the name background in the Shop atlas per attribute; an unmatched attribute
        // returns null.
        switch (attribute)
        {
            case (int)EDragonAttribute.Light:
                sprite = GetAtlasSprite("Depth2/Shop", "dranamebg_light");
                break;
            case (int)EDragonAttribute.Dark:
                sprite = GetAtlasSprite("Depth2/Shop", "dranamebg_dark");
                break;
            case (int)EDragonAttribute.Aqua:
                sprite = GetAtlasSprite("Depth2/Shop", "dranamebg_aqua");
                break;
            case (int)EDragonAttribute.Fire:
                sprite = GetAtlasSprite("Depth2/Shop", "dranamebg_fire");
                break;
            case (int)EDragonAttribute.Earth:
                sprite = GetAtlasSprite("Depth2/Shop", "dranamebg_earth");
                break;
            case (int)EDragonAttribute.Wind:
                sprite = GetAtlasSprite("Depth2/Shop", "dranamebg_wind");
                break;
        }

        return sprite;
    }

    public static Sprite GetDialogSpeakerSprite(int no)
    {
        StringBuilder builder = new StringBuilder();
        // Loaded as a standalone sprite by path, e.g. speaker 3 from
        // "Base/Dialog/Speaker/speaker_3".
        builder.AppendFormat("Base/Dialog/Speaker/speaker_{0}", no);

        return SingletoneObject<ResourceManager>.Instance.Load<Sprite>(builder.ToString());
    }

    public static string GetSpiritAttributeString(int attribute)
    {
        StringBuilder sbAttribute = new StringBuilder();
        // The attribute's localized word is followed by the localized TXT_ATTRIBUTE text; an
        // unmatched attribute yields only that suffix.
        switch (attribute)
        {
            case (int)EDragonAttribute.Light:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_LIGHT"));
                break;
            case (int)EDragonAttribute.Dark:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_DARK"));
                break;
            case (int)EDragonAttribute.Aqua:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_AQUA"));
                break;
            case (int)EDragonAttribute.Fire:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_FIRE"));
                break;
            case (int)EDragonAttribute.Earth:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_EARTH"));
                break;
            case (int)EDragonAttribute.Wind:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_WIND"));
                break;
        }

        sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE"));

        return sbAttribute.ToString();
    }
    public static string GetDragonAttributeString(int attribute)
    {
        StringBuilder sbAttribute = new StringBuilder();
        // Same lookup as GetSpiritAttributeString but without the suffix, so an unmatched
        // attribute returns an empty string.
        switch (attribute)
        {
            case (int)EDragonAttribute.Light:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_LIGHT"));
                break;
            case (int)EDragonAttribute.Dark:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_DARK"));
                break;
            case (int)EDragonAttribute.Aqua:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_AQUA"));
                break;
            case (int)EDragonAttribute.Fire:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_FIRE"));
                break;
            case (int)EDragonAttribute.Earth:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_EARTH"));
                break;
            case (int)EDragonAttribute.Wind:
                sbAttribute.Append(Localize.GetValue("TXT_ATTRIBUTE_WIND"));
                break;
        }

        return sbAttribute.ToString();
    }
    public static string GetDragonAttributeStringName(int attribute)
    {
        StringBuilder sb = new StringBuilder();
        // The localized TXT_SPIRIT_NAME text is used as a format string whose {0} receives the
        // localized attribute word.
        sb.AppendFormat(Localize.GetValue("TXT_SPIRIT_NAME"), GetDragonAttributeString(attribute));
        return sb.ToString();
    }

    public static string GetDragonRarityString(int rarity)
    {
        string strRarity = string.Empty;

        // Rarities 1–5 get fixed English labels; anything else returns an empty string.
        switch (rarity)
        {
            case 1:
                strRarity = "NORMAL";
                break;
            case 2:
                strRarity = "RARE";
                break;
            case 3:
                strRarity = "SUPER RARE";
                break;
            case 4:
                strRarity = "SUPER RARE+";
                break;
            case 5:
                strRarity = "ULTRA RARE";
                break;
        }

        return strRarity;
    }

    public static Sprite GetDragonRaritySprite(int rarity, bool sIcon = false)
    {
        //class_n : 일반
        //class_nn : 명품
        //class_r : 레어
        //class_rr : 스페셜 레어
        string strClass = string.Empty;
        // Rarity 1–5 map to the codes n, nn, r, rr and sr; an unmatched rarity leaves an empty
        // code and so asks for "class_" or "class_s_".
        switch (rarity)
        {
            case 1:
                strClass = "n";
                break;
            case 2:
                strClass = "nn";
                break;
            case 3:
                strClass = "r";
                break;
            case 4:
                strClass = "rr";
                break;
            case 5:
                strClass = "sr";
                break;
        }

        // sIcon selects the small variant: rarity 3 gives "class_s_r", otherwise "class_r".
        strClass = sIcon ? string.Format("class_s_{0}", strClass) : string.Format("class_{0}", strClass);

        Sprite strRarity = GetAtlasSprite("Depth2/DragonManagement", strClass);

        return strRarity;
    }

    public static string GetDragonSkinName(int dNo, int rarity, int skinNo)
    {
        string strSkinName = null;
        // A skin equal to the dragon number, or 0, means the Spine "default" skin.
        if (dNo == skinNo || skinNo == 0)
        {
            strSkinName = "default";
        }
        else
        {
            string strClass = null;
            // Here rarity 4 maps to "r+", whereas the sprite helpers use "rr": rarity 4 with skin
            // 7012 gives "class_r+_7012".
            switch (rarity)
            {
                case 1:
                    strClass = "n";
                    break;
                case 2:
                    strClass = "nn";
                    break;
                case 3:
                    strClass = "r";
                    break;
                case 4:
                    strClass = "r+";
                    break;
                case 5:
                    strClass = "sr";
                    break;
            }

            strSkinName = string.Format("class_{0}_{1}", strClass, skinNo);
        }
        return strSkinName;
    }

    public static Sprite GetDragonRarityBarSprite(int rarity)
    {
        //class_n : 일반
        //class_nn : 명품
        //class_r : 레어
        //class_rr : 스페셜 레어
        string strClass = string.Empty;
        switch (rarity)
        {
            case 1:
                strClass = "n";
                break;
            case 2:
                strClass = "nn";
                break;
            case 3:
                strClass = "r";
                break;
            case 4:
                strClass = "rr";
                break;
            case 5:
                strClass = "sr";
                break;
        }

        // Uses the same rarity codes as GetDragonRaritySprite, e.g. rarity 5 loads
        // "action_sr_belt" from the Depth1 atlas.
        return GetAtlasSprite("Depth1/Depth1", string.Format("action_{0}_belt", strClass));
    }

    public static Spine.Unity.SkeletonDataAsset GetMonsterSpine(int _no)
    {
        return SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>(string.Format("Base/Monster/{0}/monster_{0}_SkeletonData", _no));
    }

    public static Sprite GetMonsterThumbnailSprite(int no)
    {
        SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/Monster", string.Format("char_{0}", no));
        // Missing monster thumbnails are replaced by the fixed "char_5033" sprite from the monster
        // atlas.
        Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/Monster", string.Format("char_{0}", no));
        if (null == sprite)
        {
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/Monster", string.Format("char_{0}", 5033));
        }
        return sprite;
    }


    public static string GetTextImgIcon(string iconPath, int? width = null, int? height = null, int? offsetX = null, int? offsetY = null)
    {
        // Each option is emitted only when supplied, with a trailing space on all but y.
        string _width = (!width.HasValue) ? string.Empty : string.Format("width={0} ", width);
        string _height = (!height.HasValue) ? string.Empty : string.Format("height={0} ", height);
        string _offsetX = (!offsetX.HasValue) ? string.Empty : string.Format("x={0} ", offsetX);
        string _offsetY = (!offsetY.HasValue) ? string.Empty : string.Format("y={0}", offsetY);

        string option = string.Format("{0}{1}{2}{3}", _width, _height, _offsetX, _offsetY);

        // GetTextImgIcon("coin", 30, 30) returns "<sprite=SpritePacker/Icon/coin width=30
        // height=30 >"; with no options the result is "<sprite=SpritePacker/Icon/coin >".
        return string.Format("<sprite=SpritePacker/Icon/{0} {1}>", iconPath, option);
    }
    /// <summary>
    /// 공동 작업 남은 시간 체크 
    /// </summary>
    public static int GetRemainTime(int endTime)
    {
        // Returns remaining seconds, never negative: endTime 1000 at server time 940 gives 60, and
        // any time at or past endTime gives 0.
        if (endTime <= WebManager.ServerTime)
        {
            return 0;
        }

        int time = endTime - WebManager.ServerTime;
        if (time < 0)
        {
            return 0;
        }
        return time;
    }
    /// <summary>
    /// 건물 진행상황 단계 
    /// 1단계 : ~50%
    /// 2단계 : 50% ~ 100%
    /// 3단계 : 완료
    /// </summary>
    public static int GetGrade(int regestTime, int endTime)
    {
        // An endTime of 0 counts as finished, grade 3.
        if (endTime == 0)
            return 3;

        // Example: regestTime 1000, endTime 1100, server 1060 gives rate 0.6 and grade 2; at
        // server 1100 or later the rate is 1 and the grade is 3.
        float rate = GetRemainRate(regestTime, endTime);
        int grade = 1;
        if (rate >= 1)
        {
            grade = 3;
        }
        else if (rate >= 0.5f)
        {
            grade = 2;
        }
        return grade;
    }
    /// <summary>
    /// 진행상황 백분율 
    /// </summary>
    public static float GetRemainRate(int regestTime, int endTime)
    {
        // A zero or negative start time gives rate 0, so GetGrade returns 1 unless endTime is 0.
        if (regestTime <= 0)
        {
            return 0;
        }

        // Equal start and end would divide by zero below, so they count as complete.
        if (endTime == regestTime)
            return 1f;

        float remainTime = GetRemainTime(endTime);
        // Elapsed time is the total span minus what remains; before regestTime it goes negative
        // and the rate is clamped to 0.
        float nowTime = endTime - regestTime - remainTime;

        if (nowTime < 0)
        {
            return 0;
        }

        // Because the remaining time never drops below 0, a span with endTime after regestTime
        // yields at most 1.
        float rate = nowTime / (endTime - regestTime);
        
        return rate;
    }
    /// <summary>
    /// 캐시 계산식  
    /// </summary>
    public static int CashPerSecond(int remainTime)//escope initial data가 int32기 때문에 로우하게 구현
    {
        // Seconds become whole minutes rounded up, then the cost is the square root of the minutes
        // divided by 1.5, rounded up: 3600 s gives 60 min, sqrt 7.75 / 1.5 = 5.16, cost 6; 1 s
        // costs 1 and 0 s costs 0.
        float remainMin = (remainTime / 60f);
        int Ceil = Mathf.CeilToInt(remainMin);
        return Mathf.CeilToInt(Mathf.Pow(Ceil, 0.5f) / 1.5f);
    }
    /// <summary>
    /// 캐시로 코인 얼마인지 
    /// </summary>
    public static int CashToCoin(int coin)//escope initial data가 int32기 때문에 로우하게 구현
    {
        // Divides by the configured CoinPerCash value and rounds up: with a ratio of 100, 250
        // coins cost 3.
        float ratio = CfgSettingValue.GetFloat("CoinPerCash");
        return Mathf.CeilToInt(coin / ratio);
    }
    /// <summary>
    /// 초대장 1개당 캐시  
    /// </summary>
    public static int TicketPerCash(int ticket)
    {
        float ratio = CfgSettingValue.GetFloat("CashPerTicket");
        // Divides the configured CashPerTicket value by the ticket count and rounds up: ratio 10
        // and 3 tickets give 4.
        return Mathf.CeilToInt(ratio / ticket);
    }
    /// <summary>
    /// 초대장 전체 캐시 
    /// </summary>
    public static int TicketToCash(int ticket)
    {
        // Reads the same setting as an integer and multiplies, so 3 tickets at 10 give 30.
        int ratio = CfgSettingValue.GetInt32("CashPerTicket");
        return ratio * ticket;
    }
    /// <summary>
    /// 캐시로 유니온 코인 얼마인지 
    /// </summary>
    public static int CashToSCoin(int SCoin)//escope initial data가 int32기 때문에 로우하게 구현
    {
        // Same rounding rule as CashToCoin, using the SCoinPerCash setting.
        float ratio = CfgSettingValue.GetFloat("SCoinPerCash");
        return Mathf.CeilToInt(SCoin / ratio);
    }
    /// <summary>
    /// 제작 가능여부 
    /// </summary>
    public static bool IsProductionItem(int itemNo)
    {
        bool IsProduct = true;

        // The dictionary maps each needed item number to its required count; an empty recipe means
        // the item cannot be produced.
        Dictionary<int, int> itemDics = CfgProductMaterial.GetNeedProduct(itemNo);
        if (itemDics.Count == 0)
            return false;

        // The first item the user holds fewer of than required stops the scan with false; holding
        // exactly the required count passes.
        foreach (KeyValuePair<int, int> keyValue in itemDics)
        {
            if (SingletoneObject<UserManager>.Instance.GetItemCount(keyValue.Key) < keyValue.Value)
            {
                IsProduct = false;
                break;
            }
        }
        return IsProduct;
    }
    /// <summary>
    /// 맵타일 확장 
    /// </summary>
    public static int GetDistance(this MapTile mapTile, MapTile compareTile)
    {
        // A null target returns -1; otherwise MapManager measures between the two X/Y positions.
        // The three overloads below follow the same rule for every tile and object pairing.
        if (null == compareTile)
            return -1;
        return SingletoneObject<MapManager>.Instance.GetDistance(mapTile.X, mapTile.Y, compareTile.X, compareTile.Y);
    }

    public static int GetDistance(this MapTile mapTile, MapObject compareObject)
    {
        if (null == compareObject)
            return -1;
        return SingletoneObject<MapManager>.Instance.GetDistance(mapTile.X, mapTile.Y, compareObject.X, compareObject.Y);
    }
    /// <summary>
    /// 맵오브젝트 확장 
    /// </summary>
    public static int GetDistance(this MapObject mapObject, MapTile compareTile)
    {
        if (null == compareTile)
            return -1;
        return SingletoneObject<MapManager>.Instance.GetDistance(mapObject.X, mapObject.Y, compareTile.X, compareTile.Y);
    }

    public static int GetDistance(this MapObject mapObject, MapObject compareObject)
    {
        if (null == compareObject)
            return -1;
        return SingletoneObject<MapManager>.Instance.GetDistance(mapObject.X, mapObject.Y, compareObject.X, compareObject.Y);
    }

    public static int MarketRefreshCash(long et)
    {
        // et minus server time is divided by 60 in whole numbers before the ceiling: 9000 s ahead
        // gives 150 min and 150 / 75 * 10 = 20 cash, while 100 s gives 1 min and rounds up to 1.
        float timeNormal = Mathf.Ceil((et - WebManager.ServerTime) / 60);
        int cash = Mathf.CeilToInt(timeNormal / 75 * 10);

        return cash;
    }

    public static void SetGrayScale(this Graphic graphic, float value = 1.0f)
    {
        // The loaded material is compared by name with the graphic's current one, so repeat calls
        // reuse the graphic's existing copy and only update _GrayscaleAmount.
        Material material = SingletoneObject<ResourceManager>.Instance.Load<Material>("Materials/SpriteGrayscale");
        if (material.name != graphic.material.name)
        {
            // A copy is assigned so each graphic owns its instance, and setting the amount on one
            // does not change the loaded material or other graphics.
            Material setMaterial = new Material(material);
            graphic.material = setMaterial;
        }
        graphic.material.SetFloat("_GrayscaleAmount", value);
    }

    /// <summary>
    /// Fits the object's circle collider (added if missing) around what its renderers and its
    /// children's draw, so a touch anywhere on the drawing hits it.
    /// </summary>
    public static void FitCircleCollider2DToChildren(this GameObject go)
    {
        // The collider is added even when no renderers are found, in which case it keeps its
        // default size.
        CircleCollider2D circleCollider = go.GetComponent<CircleCollider2D>();
        if (circleCollider == null)
        {
            circleCollider = go.AddComponent<CircleCollider2D>();
        }
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return;
        }
        // The renderer bounds are world-space boxes, merged into one box covering all children.
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; ++i)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        // The world center is moved into the object's local space because the collider offset is
        // local.
        Vector3 localCenter = go.transform.InverseTransformPoint(bounds.center);
        Vector3 scale = go.transform.lossyScale;
        circleCollider.offset = new Vector2(localCenter.x, localCenter.y);
        // Extents are divided by the world scale since the radius is in local units, and the
        // larger axis wins so the circle covers the wider side: world extents (2, 1) at scale (2,
        // 2) give radius 1.
        circleCollider.radius = Mathf.Max(Mathf.Abs(bounds.extents.x / scale.x), Mathf.Abs(bounds.extents.y / scale.y));
    }

    public static void SetGrayScaleChild(this Graphic graphic, float value)
    {
        // The true argument includes inactive children, and each graphic gets its own material
        // copy through SetGrayScale.
        Graphic[] grahpics = graphic.GetComponentsInChildren<Graphic>(true);
        for (int i = 0; i < grahpics.Length; ++i)
        {
            SetGrayScale(grahpics[i], value);
        }
    }

    /// <summary>
    /// Unlike the extension above, all children share one new material and no grayscale amount is
    /// set, so the material's own value applies; the array it changed is returned.
    /// </summary>
    public static Graphic[] SetGrayScaleChild(Transform ts)
    {
        Graphic[] grahpics = ts.GetComponentsInChildren<Graphic>(true);
        Material materialOrigin = SingletoneObject<ResourceManager>.Instance.Load<Material>("Materials/SpriteGrayscale");
        Material material = new Material(materialOrigin);
        for (int i = 0; i < grahpics.Length; ++i)
        {
            grahpics[i].material = material;
        }
        return grahpics;
    }

    public static Graphic[] SetGrayScaleChild(Graphic[] graphics)
    {
        // Same single shared material as the Transform overload, applied to the supplied array.
        Material materialOrigin = SingletoneObject<ResourceManager>.Instance.Load<Material>("Materials/SpriteGrayscale");
        Material material = new Material(materialOrigin);
        for (int i = 0; i < graphics.Length; ++i)
        {
            graphics[i].material = material;
        }
        return graphics;
    }

    public static Sprite getEggIcon(int Rare)
    {
        Sprite sprite = null;
        string _atlasName = "Depth2/DragonSummon";
        // Rarities 1–5 map to egg sprites in the DragonSummon atlas; any other value returns null.
        switch (Rare)
        {
            case 1:
                sprite = GetAtlasSprite(_atlasName, "egg_n");
                break;
            case 2:
                sprite = GetAtlasSprite(_atlasName, "egg_nplus");
                break;
            case 3:
                sprite = GetAtlasSprite(_atlasName, "egg_r");
                break;
            case 4:
                sprite = GetAtlasSprite(_atlasName, "egg_rplus");
                break;
            case 5:
                sprite = GetAtlasSprite(_atlasName, "egg_s");
                break;
        }

        return sprite;
    }

    public static string GetEggSpineSkinName(int Rare)
    {
        string skinName = "default";
        // Rarities 1–5 map to egg skin names; any other value keeps "default".
        switch (Rare)
        {
            case 1:
                skinName = "egg_n";
                break;
            case 2:
                skinName = "egg_np";
                break;
            case 3:
                skinName = "egg_r";
                break;
            case 4:
                skinName = "egg_rp";
                break;
            case 5:
                skinName = "egg_s";
                break;
        }

        return skinName;
    }


    public static Sprite CehckRewardTypeIcon(string reward_type, int reward_no)
    {
        // Enum.Parse is case-sensitive and throws when the string names no ERewardType member.
        ERewardType rewardType = (ERewardType)Enum.Parse(typeof(ERewardType), reward_type);

        Sprite icon_spr = null;
        switch (rewardType)
        {
            case ERewardType.B:
                icon_spr = GameHelper.GetBuildingThumbnailSprite(reward_no);
                break;
            case ERewardType.D:
                icon_spr = GameHelper.GetDragon2DImage(reward_no);
                break;
            case ERewardType.E:
            // Experience, item and money rewards all show the item sprite of the reward number;
            // unmatched types return null.
            case ERewardType.I:
            case ERewardType.M:
                icon_spr = GameHelper.GetItemSprite(reward_no);
                break;
            case ERewardType.S:
                icon_spr = GameHelper.GetSpiritIcon(reward_no);
                break;
        }

        return icon_spr;
    }

    public static Sprite GetObjectSprite(string icon_id)
    {
        // An unknown icon id returns null before the type string is parsed.
        CfgIcon cfgIcon = CfgIcon.Get(icon_id);
        if (cfgIcon == null)
        {
            return null;
        }

        Sprite spr = null;
        switch ((EGoalType)Enum.Parse(typeof(EGoalType), cfgIcon.type))
        {
            case EGoalType.B:
                spr = GameHelper.GetBuildingThumbnailSprite(cfgIcon.no);
                break;
            case EGoalType.C:
                spr = GameHelper.GetIconSprite(cfgIcon.no);
                break;
            case EGoalType.D:
                spr = GameHelper.GetDragon2DImage(cfgIcon.no);
                break;
            case EGoalType.I:
                spr = GameHelper.GetItemSprite(cfgIcon.no);
                break;
        }

        return spr;
    }

    /// <summary>
    /// Each value names the atlas GetThumbnail reads profile frames from.
    /// </summary>
    public enum EProfileAtlas
    {
        Depth1,
        Airport,
        DragonHall,
        EggDeal,
        FriendManagement,
    }
    public static void GetProfileImage(EProfileAtlas type, string thumbnail, Image image = null)
    {
        // Stops any earlier download running on this image so a late callback cannot overwrite the
        // new result.
        image.StopAllCoroutines();

        // An absolute URL is treated as a remote profile: a frame sprite shows at once and a
        // 150x150 picture query is appended before downloading.
        if (Uri.IsWellFormedUriString(thumbnail, UriKind.Absolute))
        {
            image.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/FriendManagement", "frame_SNSfacebook");

            thumbnail = string.Format("{0}/picture?width=150&height=150&type=normal&redirect=true", thumbnail);

            // The download only starts while the image is active, since Unity cannot start a
            // coroutine on an inactive object; otherwise the frame sprite stays.
            if (UIHelper.IsActiveSelf(image))
            {
                image.StartCoroutine(CommonHelper.DownloadImage(thumbnail, 150, 150, (Sprite sprite) =>
                {
                    image.sprite = sprite;
                }, () =>
                {
                    // A failed download shows profile frame "5034"; non-URL thumbnails are used
                    // directly as a frame id.
                    image.sprite = GetThumbnail(type, "5034");
                }));
            }
        }
        else
        {
            image.sprite = GetThumbnail(type, thumbnail);
        }
    }

    private static Sprite GetThumbnail(EProfileAtlas type, string Thumbnail)
    {
        Sprite sprite = null;

        // Depth1 reads from the "Depth1/Depth1" atlas; the others use "Depth2/" plus the enum
        // name, e.g. Airport with "12" loads "frame_profile_12" from "Depth2/Airport".
        switch (type)
        {
            case EProfileAtlas.Depth1:
                sprite = GameHelper.GetAtlasSprite("Depth1/Depth1", string.Format("frame_profile_{0}", Thumbnail));
                break;
            case EProfileAtlas.Airport:
            case EProfileAtlas.DragonHall:
            case EProfileAtlas.EggDeal:
            case EProfileAtlas.FriendManagement:
                sprite = GameHelper.GetAtlasSprite(string.Format("Depth2/{0}", type), string.Format("frame_profile_{0}", Thumbnail));
                break;
        }

        return sprite;
    }

    public static Sprite GetEggImage(int eNo)
    {
        Sprite sprite = null;
        // Only egg numbers 2001–2005 have sprites here; any other number returns null.
        switch (eNo)
        {
            case 2001:
                sprite = GetAtlasSprite("Depth1/Depth1", "egg_n");
                break;
            case 2002:
                sprite = GetAtlasSprite("Depth1/Depth1", "egg_nplus");
                break;
            case 2003:
                sprite = GetAtlasSprite("Depth1/Depth1", "egg_r");
                break;
            case 2004:
                sprite = GetAtlasSprite("Depth1/Depth1", "egg_rplus");
                break;
            case 2005:
                sprite = GetAtlasSprite("Depth1/Depth1", "egg_s");
                break;
        }

        return sprite;
    }

    public static Sprite GetPackageFrame(int pc)
    {
        // Unknown package frames fall back to "scale_frame_1".
        Sprite sprite = GetAtlasSprite("Depth2/Shop", string.Format("scale_frame_{0}", pc));
        if (sprite == null)
        {
            sprite = GetAtlasSprite("Depth2/Shop", "scale_frame_1");
        }

        return sprite;
    }

    public static Color GetPackageColorOutline(int package_color)
    {
        Color outline = Color.white;
        // Colors 1–4 map to table outlines; any other value returns white.
        switch (package_color)
        {
            case 1:
                outline = CommonHelper.NumberToColor(EColorTable.Color13);
                break;
            case 2:
                outline = CommonHelper.NumberToColor(EColorTable.Color21);
                break;
            case 3:
                outline = CommonHelper.NumberToColor(EColorTable.Color15);
                break;
            case 4:
                outline = CommonHelper.NumberToColor(EColorTable.Color17);
                break;
        }                                      

        return outline;
    }

    public static void SetItemTextColor(Text text, int iNo, int NeedCount)
    {
        // Holding exactly the needed count counts as enough: green text with a Color200 outline,
        // otherwise white text with a Color103 outline.
        bool isAble = SingletoneObject<UserManager>.Instance.GetItemCount(iNo) >= NeedCount;
        if (isAble)
        {
            text.color = CommonHelper.Color255(92, 246, 110, 255);
            UIHelper.SetOutlineColor(text, EColorTable.Color200);
        }
        else
        {
            text.color = Color.white;
            UIHelper.SetOutlineColor(text, EColorTable.Color103);
        }
    }

    /// <summary>
    /// Cached after the first lookup of the "SCENE" object; Unity's == null also reports a
    /// destroyed component, which makes the getter search again.
    /// </summary>
    static Purchaser _Purchaser;
    public static Purchaser GetPurchaser {
        get {
            if (_Purchaser == null)
                _Purchaser = GameObject.Find("SCENE").GetComponent<Purchaser>();
            return _Purchaser;
        }
    }

    static Onestore_IapUi _OneStore;
    public static Onestore_IapUi GetOneStore {
        get {
            if (_OneStore == null)
            {
                // When the object is absent, null is returned without caching so a later call
                // retries the search.
                GameObject go = GameObject.Find("Onestore_IapUi");
                if (go == null)
                    return null;

                _OneStore = GameObject.Find("Onestore_IapUi").GetComponent<Onestore_IapUi>();
            }
            return _OneStore;
        }
    }

    /// <summary>
    /// T is the UI to hide; most branches pass a follow-up action to Hide&lt;T&gt;. Returns true
    /// when a shortcut action ran, and false for a missing config, an unhandled type, or a target
    /// that could not be found.
    /// </summary>
    public static bool UseShortcut<T>(int shortcutNo) where T : UIBehaviour
    {
        CfgShortcut cfgShortcut = CfgShortcut.Get(shortcutNo);

        if (cfgShortcut == null)
            return false;

        UnityAction endAction = null;

        //0 : 없음 / 1 : 동물 / 2 : 건물 / 3 : 드래곤 / 4 : npc / 10 : 건설 / 11 : 친구 메뉴얼 / 12 : 수정 모드 전환
        switch (cfgShortcut.type)
        {
            case 1: //select animal
                // Type 1 looks up the animal by the config's no, moves the camera there and hides
                // T with no follow-up.
                MapAnimal animal = SingletoneObject<AnimalController>.Instance.GetMapAnimal(cfgShortcut.no);
                if (animal != null)
                {
                    SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(animal);
                    SingletoneObject<UIManager>.Instance.Hide<T>();

                    return true;
                }

                break;
            case 2: //select building
                // Type 2 uses the config's idx both to find the placed building and as the
                // CfgBuild key.
                MapBuilding building = SingletoneObject<BuildingController>.Instance.GetMapBuilding(cfgShortcut.idx);
                var cfgBuild = CfgBuild.Get(cfgShortcut.idx);

                if (null == building)
                {
                    // When the building is not placed, the construction UI opens first; the tab
                    // call added with += runs after it because multicast delegates invoke in
                    // order.
                    endAction = () => 
                    {
                        SingletoneObject<UIManager>.Instance.Show<UIConstruction>().SetData();
                    };

                    switch (cfgBuild.shop_type)
                    {
                        case 1:
                            endAction += () =>
                            {
                                SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonPublic(cfgBuild.no_re);
                            };
                            break;
                        case 2:
                            endAction += () =>
                            {
                                SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonFactory(cfgBuild.no_re);
                            };
                            break;
                        case 3:
                            endAction += () =>
                            {
                                SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonAgrlculture(cfgBuild.no_re);
                            };
                            break;
                        case 4:
                            endAction += () =>
                            {
                                SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonDecoration();
                            };
                            break;
                        case 5:
                            endAction += () =>
                            {
                                SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonSpecial(cfgBuild.no_re);
                            };
                            break;
                        case 6:
                            endAction += () =>
                            {
                                SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonCollection(cfgBuild.no_re);
                            };
                            break;
                    }

                    SingletoneObject<UIManager>.Instance.Hide<T>(endAction);
                }
                else
                {
                    // A placed building is focused and selected right away, and its own UI opens
                    // through the action passed to Hide<T>.
                    SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(building);
                    SingletoneObject<MapManager>.Instance.SelectObject = building;
                    SingletoneObject<MapManager>.Instance.SelectBuilding = building;

                    endAction = () =>
                    {
                        building.ShowUI();
                    };

                    SingletoneObject<UIManager>.Instance.Hide<T>(endAction);
                }
                return true;
            case 3: //select dragon
                // Type 3 neither hides T nor moves the camera; the dragon's UI opens immediately.
                MapDragon dragon = SingletoneObject<UserManager>.Instance.NotFindActionDragon();
                if (dragon != null)
                {
                    SingletoneObject<MapManager>.Instance.SelectObject = dragon;
                    dragon.ShowUI();
                    return true;
                }
                break;
            case 4: //select npc
                // Type 4 asks the NPC controller with -1, then focuses, selects and opens that NPC
                // after hiding T.
                MapNpc npc = SingletoneObject<NpcController>.Instance.GetMapNpc(-1); 
                if (npc != null)
                {
                    SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(npc);
                    SingletoneObject<MapManager>.Instance.SelectObject = npc;

                    endAction = () =>
                    {
                        npc.ShowUI();
                    };

                    SingletoneObject<UIManager>.Instance.Hide<T>(endAction);

                    return true;
                }
                break;
            case 10: //open construction ui
                // Type 10 opens the construction UI on the tab chosen by the config's no, without
                // preselecting a building.
                endAction =  () =>
                    {
                        SingletoneObject<UIManager>.Instance.Show<UIConstruction>().SetData();
                    };

                switch (cfgShortcut.no)
                {
                    case 1:
                        endAction += () =>
                        {
                            SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonPublic();
                        };
                        break;
                    case 2:
                        endAction += () =>
                        {
                            SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonFactory();
                        };
                        break;
                    case 3:
                        endAction += () =>
                        {
                            SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonAgrlculture();
                        };
                        break;
                    case 4:
                        endAction += () =>
                        {
                            SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonDecoration();
                        };
                        break;
                    case 5:
                        endAction += () =>
                        {
                            SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonSpecial();
                        };
                        break;
                    case 6:
                        endAction += () =>
                        {
                            SingletoneObject<UIManager>.Instance.GetUI<UIConstruction>().OnButtonCollection();
                        };
                        break;
                }
                SingletoneObject<UIManager>.Instance.Hide<T>(endAction);

                return true;

            case 11: //open friend manual ui
                 endAction = () =>
                 {
                     // The config's no is one-based, so no 1 opens friend management at index 0.
                     UIFriendManagement.Show(cfgShortcut.no-1);
                 };

                 SingletoneObject<UIManager>.Instance.Hide<T>(endAction);

               return true;
            case 12: // Map Edit mode on/off
                // Type 12 opens the map edit UI once T is hidden.
                SingletoneObject<UIManager>.Instance.Hide<T>(() => {
                    SingletoneObject<UIManager>.Instance.Show<UIEditMap>();
                });
                return true;
        }
        return false;
    }

    public static bool CheckShortcutState(int shortcutNo)
    {
        CfgShortcut cfgShortcut = CfgShortcut.Get(shortcutNo);

        // Any existing shortcut with a nonzero type counts as usable, including types UseShortcut
        // does not handle.
        if (cfgShortcut == null || cfgShortcut.type == 0)
            return false;

        return true;
    }

    public static bool GetAllRewardItem(List<RewardInfo> rewardInfos)
    {
        bool IsSoundPlay = false;
        foreach (var rewardInfo in rewardInfos)
        {
            // Rewards with a zero or negative count are skipped; the result tells whether any
            // reward was applied.
            if (rewardInfo.cnt > 0)
            {
                GetRewardItem(rewardInfo);
                IsSoundPlay = true;
            }
        }
        return IsSoundPlay;
    }

    static void GetRewardItem(RewardInfo rewardInfoInfo)
    {
        // Building and dragon rewards are parsed but change nothing here; each applied reward
        // passes the touch point converted to UI space.
        ERewardType rewardType = (ERewardType)Enum.Parse(typeof(ERewardType), rewardInfoInfo.type);

        switch (rewardType)
        {
            case ERewardType.B:
                break;
            case ERewardType.D:
                break;
            case ERewardType.E:
                //단순 경험치
                SingletoneObject<UserManager>.Instance.IncreaseExp(rewardInfoInfo.cnt, UIHelper.GetTouchMapPosToUIPos());
                break;
            case ERewardType.I:
                SingletoneObject<UserManager>.Instance.AddItem(rewardInfoInfo.no, rewardInfoInfo.cnt, true, UIHelper.GetTouchMapPosToUIPos());
                break;
            case ERewardType.M:
                //재화 표시 코인 or 캐시
                if(rewardInfoInfo.no == (int)EMoneyType.Cash)
                    SingletoneObject<UserManager>.Instance.IncreaseCash(rewardInfoInfo.cnt, UIHelper.GetTouchMapPosToUIPos());
                else
                    SingletoneObject<UserManager>.Instance.IncreaseCoin(rewardInfoInfo.cnt, UIHelper.GetTouchMapPosToUIPos());
                break;
            case ERewardType.S:
                SingletoneObject<UserManager>.Instance.IncreaseSpirit(rewardInfoInfo.no, rewardInfoInfo.cnt, UIHelper.GetTouchMapPosToUIPos());
                break;
            default:
                break;
        }
    }

    public static bool GetTimerText(ref Text txtTimer, string strDate)
    {
        string strText = string.Empty;

        // An invalid date string returns false and leaves the text and its color untouched.
        if (CommonHelper.CheckDateType(strDate) == false)
            return false;

        // The coarsest unit with a positive difference wins: 2 days 5 hours shows the days text
        // with 2.
        int nDay = CommonHelper.GetSelectDiffDateTime(ETimeTable.DAYS, System.DateTime.UtcNow, strDate);              
        if (nDay > 0)
        {   
            strText = string.Format(Localize.GetValue("TXT_TIMER_DAYS_REMAINING"), nDay);
        }
        else
        {
            int nHour = CommonHelper.GetSelectDiffDateTime(ETimeTable.HOURS, System.DateTime.UtcNow, strDate);
            if (nHour > 0)
            {
                strText = string.Format(Localize.GetValue("TXT_TIMER_HOURS_REMAINING"), nHour); ;
            }
            else
            {
                // Under one hour the text turns red, and this method never resets the color for
                // the longer branches.
                txtTimer.color = Color.red;
                 
                int nMinute = CommonHelper.GetSelectDiffDateTime(ETimeTable.MINUTES, System.DateTime.UtcNow, strDate);
                if (nMinute > 0)
                {
                    strText = string.Format(Localize.GetValue("TXT_TIMER_MINUTE_REMAINING"), nMinute); ;
                }
                else
                {
                    int nSec = CommonHelper.GetSelectDiffDateTime(ETimeTable.SECONDS, System.DateTime.UtcNow, strDate);
                    // Under a minute with time left shows the end-soon text; no time left shows
                    // the end text.
                    if (nSec > 0)
                    {
                        strText = Localize.GetValue("TXT_TIMER_END_SOON"); ;
                    }
                    else
                    {
                        strText = Localize.GetValue("TXT_TIMER_END"); ;
                    }
                }
            }
        }

        txtTimer.text = strText;
        return true;
    }

    public static void GetTimerText(ref Text txtTimer, int unixTime)
    {
        string strText = string.Empty;
        // Seconds pick the unit: 0 shows ended, 1–59 end soon, 125 shows 2 minutes, 7200 shows 2
        // hours, 90000 shows 1 day. Negative values fall into the end-soon branch, and the color
        // is never changed.
        if (unixTime == 0)
        {
            strText = Localize.GetValue("TXT_TIMER_END"); ;
        }
        else if (unixTime < 60)
        {
            strText = Localize.GetValue("TXT_TIMER_END_SOON"); ;
        }
        else if (unixTime < 3600)
        {
            strText = string.Format(Localize.GetValue("TXT_TIMER_MINUTE_REMAINING"), unixTime / 60); ;
        }
        else if (unixTime < 3600 * 24)
        {
            strText = string.Format(Localize.GetValue("TXT_TIMER_HOURS_REMAINING"), unixTime / 3600); ;
        }
        else
        {
            strText = string.Format(Localize.GetValue("TXT_TIMER_DAYS_REMAINING"), unixTime / (3600 * 24)); ;
        }

        txtTimer.text = strText;
    }

    //[2020-05-06 11:18:00.643]
    public static bool CheckTimeOverItemValue(string strDate)
    {
        // Reading .Value throws if the difference is null, so CheckTimeOverItem validates the date
        // first. Zero remaining seconds count as over.
        long remainSecond = CommonHelper.GetDiffSecondDateTime(System.DateTime.UtcNow, strDate).Value;
        if (remainSecond > 0)
            return false;

        return true;
    }

    public static bool? CheckTimeOverItem(string strDate)
    {
        // Returns null for a date string in the wrong format instead of a true or false result.
        if (CommonHelper.CheckDateType(strDate) == false)
            return null;

        return CheckTimeOverItemValue(strDate);
    }

    public static bool CheckTimeUnderItemValue(string strDate)
    {
        // Zero remaining seconds count as not yet over, so both checks return true at the exact
        // moment.
        long remainSecond = CommonHelper.GetDiffSecondDateTime(System.DateTime.UtcNow, strDate).Value;
        if (remainSecond < 0)
            return false;

        return true;
    }

    public static bool? CheckTimeUnderItem(string strDate)
    {
        if (CommonHelper.CheckDateType(strDate) == false)
            return null;

        return CheckTimeUnderItemValue(strDate);
    }

    //여러 문자열 중에서 찾고자 하는 문자열의 갯수를 반환
    public static int getWordCount(string target, string find)
    {
        // Counts non-overlapping occurrences through the split parts: "a,b,,c" with "," splits
        // into 4 parts and returns 3, and "aaa" with "aa" returns 1.
        return target.Split(new[] { find }, StringSplitOptions.None).Length - 1;
    }

    /// <summary>
    /// 드래곤 레벨 효과 (골드 획득량 증가)
    /// </summary>
    /// <param name="nLv">드래곤 레벨</param>
    public static double GetDragonLevelRate(int nLv)
    {
        // Level 1 gives 0, and level 8 gives 0.1 * 7 / 3.5 * 100 = 20.0, rounded to one decimal.
        return System.Math.Round(0.1 * (nLv - 1) / 3.5 * 100, 1);
    }

    /// <summary>
    /// 드래곤 거점 효과
    /// </summary>
    /// <param name="fBaseRate">거점 효과 비율 (0.4 -> 40%)</param>
    public static float GetDragonEffectRate(float fBaseRate)
    {
        float fRate = 1f;
        // A base rate of 1.4 gives 40.0001 percent.
        return (fBaseRate - fRate) * 100 + 0.0001f;
    }

    /// <summary>
    /// 골드 획득 증가량 비율
    /// </summary>
    /// <param name="nLv">드래곤 레벨</param>
    /// <param name="fDeliveryRate">배달제 비율</param>
    public static double GetDragonGoldGetRate(int nLv, float fDeliveryRate)
    {
        // Each level above 1 adds 2.85%, then the delivery rate multiplies: level 11 at 1.2 gives
        // 1.285 * 1.2 = 1.542, shown as 54.2.
        return System.Math.Round((((1 + ((nLv - 1) * 0.0285)) * fDeliveryRate) - 1) * 100, 1);
    }

    /// <summary>
    /// 거점 건물의 드래곤 Exp
    /// </summary>
    public static int GetBuildingInDragonCoin(int nDragonLv, int nFavoriteBuildingNo)
    {        
        // Level 5 with number 2 gives 5 * 3 = 15; the product is computed in integers before the
        // ceiling.
        return Mathf.CeilToInt(nDragonLv * (1 + nFavoriteBuildingNo));
    }

    /// <summary>
    /// 비행 시간 및 보물찾기 속도
    /// </summary>
    /// <param name="fCrease">증감 수치</param>
    /// <param name="fAirrieldRate">비행시간 보물찾기 비율</param>
    public static float GetFlyTimeNTreasureRate(float fCrease, float fAirrieldRate)
    {
        // Truncates toward zero to one decimal: 1.5 * 1.37 = 2.055 becomes 20 tenths, about 2.0.
        return (int)(fCrease * fAirrieldRate * 10)*0.1f;
    }

    /// <summary>
    /// 배달제 골드량
    /// </summary>
    public static int GetDeliveryCoin(int nDeliveryCoin, int nDragonLv, float fDeliveryRate)
    {
        // Same level factor as GetDragonGoldGetRate, rounded to the nearest coin: 100 coins at
        // level 11 and rate 1.2 give 100 * 1.285 * 1.2 = 154.2, so 154.
        return Mathf.RoundToInt(nDeliveryCoin * (1 + ((nDragonLv-1) * 0.0285f))*fDeliveryRate);
    }
}
