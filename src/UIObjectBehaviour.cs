/*
 * Base for UI bound to one map object, which may be a dragon or a building. Each SetData overload
 * records its target and also the generic map object, so Show and Hide can detach this UI from
 * that object and call its HideUI. Dragon and building views return null when no such target was
 * set.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIObjectBehaviour : UIBehaviour
{
    private MapObject mapObject = null;

    private MapDragon mapDragon = null;
    protected MapDragon MapDragon
    {
        get { return mapDragon; }
    }
    protected DragonInfo DragonInfo
    {
        get
        {
            if (null == MapDragon) { return null; }
            return MapDragon.DragonInfo;
        }
    }
    protected CfgDragon CfgDragon
    {
        get
        {
            if (MapDragon == null) { return null; }
            return MapDragon.CfgDragon;
        }
    }

    private MapBuilding mapBuilding = null;
    protected MapBuilding MapBuilding
    {
        get { return mapBuilding; }
    }
    protected BuildingInfo BuildingInfo
    {
        get
        {
            if (null == mapBuilding) { return null; }
            return mapBuilding.BuildingInfo;
        }
    }
    protected CfgBuild CfgBuild
    {
        get
        {
            if (mapBuilding == null) { return null; }
            return mapBuilding.CfgBuild;
        }
    }
   
    #region Procedure Method
    public virtual void SetData(MapObject mapObject)
    {
        this.mapObject = mapObject;
    }
    /// <summary>
    /// Dragon and building overloads fill both their typed field and the generic one, so Show and
    /// Hide work for every kind.
    /// </summary>
    public virtual void SetData(MapDragon mapDragon)
    {
        this.mapDragon = mapDragon;
        this.mapObject = mapDragon;
    }
    public virtual void SetData(MapBuilding mapBuilding)
    {
        this.mapBuilding = mapBuilding;
        this.mapObject = mapBuilding;
    }
    /// <summary>
    /// Clears all three references so a reused instance keeps no earlier target.
    /// </summary>
    public override void Init()
    {
        base.Init();

        mapObject = null;
        mapDragon = null;
        mapBuilding = null;
    }

    /// <summary>
    /// The object's UI link is cleared and its HideUI run before showing.
    /// </summary>
    public override void Show(bool bUpdate = false)
    {
        if (null != mapObject)
        {
            mapObject.UIBehaviour = null;
            mapObject.HideUI();
        }

        base.Show(bUpdate);
    }

    public override void Hide(UnityAction callback = null)
    {
        if(null != mapObject)
        {
            mapObject.UIBehaviour = null;
            mapObject.HideUI();
        }

        base.Hide(callback);
    }
    #endregion // Procedure Method

    public T GetParentBuilding<T>() where T : MapBuilding
    {
        if (null == MapBuilding) { return null; }
        // The cast throws if the building is not of type T; null is returned only when no building
        // was set.
        return (T)MapBuilding;
    }
}
