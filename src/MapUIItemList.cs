/*
 * Map widget listing item icons in a fixed set of image slots, keyed by item number in dtItem.
 * AddItem fills the first inactive slot, and RemoveItem frees a slot and hides the widget once the
 * list is empty. Init clears the map and deactivates all slots; Knock reactivates each slot still
 * in the map. OnButtonUI forwards clicks either to the building, for four building types, or to a
 * monster.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIItemList), PrefabPath = "MapUIItemList")]
public class MapUIItemList : MapUIBehaviour
{
    [Header("[MapUIItemList]")]
    public Image[] imgItems;

    /// <summary>
    /// Maps an item number to the slot showing it; the count never exceeds imgItems.Length, and a
    /// number appears at most once.
    /// </summary>
    private Dictionary<int, Image> dtItem = new Dictionary<int, Image>();

    [Header("[AD]")]
    public GameObject goADIcon;

    /// <summary>
    /// First slot in array order whose own active flag is off, or null when every slot is active.
    /// </summary>
    private Image DeactivateImage
    {
        get
        {
            Image result = null;
            for (int i = 0; i < imgItems.Length; ++i)
            {
                if (UIHelper.IsActiveSelf(imgItems[i]))
                {
                    continue;
                }

                result = imgItems[i];
                break;
            }
            return result;
        }
    }

    public void AddItem(int no, int isAD = 0)
    {
        // The AD marker follows isAD even when the item is then rejected as a duplicate or for
        // lack of room.
        goADIcon.SetActive(isAD == 1);

        if (dtItem.Count >= imgItems.Length || dtItem.ContainsKey(no))
        {
            return;
        }

        Image img = DeactivateImage;
        if (null == img)
        {
            return;
        }

        img.sprite = GameHelper.GetItemSprite(no);
        UIHelper.SetActive(img, true);
        dtItem.Add(no, img);
    }

    public void RemoveItem(int no)
    {
        if (dtItem.ContainsKey(no))
        {
            Image img = dtItem[no];
            UIHelper.SetActive(img, false);
            // Moves the freed image to just after the sibling index of the first inactive slot in
            // array order; that slot can be this same image, since it was just deactivated.
            img.transform.SetSiblingIndex(DeactivateImage.transform.GetSiblingIndex() + 1);
            dtItem.Remove(no);
        }
        else
        {
            return;
        }

        // Reached only after a real removal, so removing an unknown number never hides the widget.
        if (dtItem.Count == 0)
        {
            Hide();
        }
    }

    public override void Init()
    {
        base.Init();

        dtItem.Clear();
        for (int i = 0; i < imgItems.Length; i++)
        {
            UIHelper.SetActive(imgItems[i], false);
        }
    }

    public override void Knock()
    {
        base.Knock();

        if (null != dtItem)
        {
            // Reactivates only slots that still hold an item; slots freed by RemoveItem stay
            // hidden.
            foreach (KeyValuePair<int, Image> item in dtItem)
            {
                UIHelper.SetActive(item.Value, true);
            }
        }
    }

    [Header("[BUTTON]")]
    public Button btItem;

    public override void OnButtonUI()
    {
        base.OnButtonUI();
        if (null != mapBuilding)
        {
            // Only mine, farm, factory and airport buildings open their UI here; other types
            // ignore the click.
            switch (mapBuilding.CfgBuild.BuildingType)
            {
                case EBuildingType.MINE:
                case EBuildingType.FARM:
                case EBuildingType.FACTORY:
                case EBuildingType.AIRPORT:
                    mapObject.ShowUI();
                    break;
            }
        }
        else if (null != mapMonster)
        {
            mapMonster.ClickDieMonsterWithItem();
        }
    }
}
