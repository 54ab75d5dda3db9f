/*
 * Map widget over a public building that shows either the dragons acting there or, when none are
 * acting, icons of the dragons assigned to it. dtActionDragon maps a dragon number to an action
 * icon slot, and ltPublicDragon keeps assigned dragon numbers in order. Action dragons take
 * priority, so the public icons are shown only while the dictionary is empty. The add and remove
 * methods switch between the two groups, rescale the action group and hide the widget once both
 * collections are empty, while SetData redraws from these collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIPublicBuilding), PrefabPath = "MapUIPublicBuilding", Order = 60)]
public class MapUIPublicBuilding : MapUIBehaviour
{
    [Header("[Action]")]
    public Transform trActionDragons;
    /// <summary>
    /// Pool of action icon slots; a slot is free while its own active flag is off.
    /// </summary>
    public MapUIDragonActionIcon[] actionDragons;

    [Header("[Public]")]
    public GameObject goPublicDragons;
    public Image[] imgPublicDragons;

    /// <summary>
    /// Maps a dragon number to the slot showing it; holds at most actionDragons.Length entries,
    /// since each add needs a free slot.
    /// </summary>
    private Dictionary<int, MapUIDragonActionIcon> dtActionDragon = new Dictionary<int, MapUIDragonActionIcon>();

    /// <summary>
    /// Order matters: index i is drawn into imgPublicDragons[i], so the list length has to stay
    /// within that array.
    /// </summary>
    private List<int> ltPublicDragon = new List<int>();

    public override void Init()
    {
        base.Init();

        for (int i = 0; i < actionDragons.Length; i++)
        {
            UIHelper.SetActive(actionDragons[i], false);
        }

        for (int i = 0; i < imgPublicDragons.Length; i++)
        {
            UIHelper.SetActive(imgPublicDragons[i], false);
        }
    }

    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);

        // Refreshes each action icon and shows that group; with no action dragons it falls back to
        // the public icons, and with neither it changes nothing.
        if (dtActionDragon.Count > 0)
        {
            var enumerator = dtActionDragon.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.UpdateUI(null);
            }

            UIHelper.SetActive(trActionDragons, true);
            goPublicDragons.SetActive(false);

            SetActionDragonSize();
        }
        else if (ltPublicDragon.Count > 0)
        {
            for (int i = 0; i < ltPublicDragon.Count; i++)
            {
                imgPublicDragons[i].sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("icon_{0}", ltPublicDragon[i]));
                UIHelper.SetActive(imgPublicDragons[i], true);
            }

            UIHelper.SetActive(trActionDragons, false);
            goPublicDragons.SetActive(true);
        }
    }

    public void AddActionDragon(MapDragon mapDragon)
    {
        if (dtActionDragon.ContainsKey(mapDragon.DragonInfo.dNo))
        {
            return;
        }

        MapUIDragonActionIcon mdai = null;
        // The loop does not break, so the last inactive slot in array order is picked.
        for (int i = 0; i < actionDragons.Length; i++)
        {
            if (UIHelper.IsActiveSelf(actionDragons[i]))
            {
                continue;
            }

            mdai = actionDragons[i];
        }

        // All slots are busy: the dragon is not tracked and no icon appears.
        if (null == mdai)
        {
            return;
        }

        UIHelper.SetActive(trActionDragons, true);
        goPublicDragons.SetActive(false);
        UIHelper.SetActive(mdai, true);
        mdai.SetDataPublicBuilding(mapBuilding, mapDragon);
        dtActionDragon.Add(mapDragon.DragonInfo.dNo, mdai);

        SetActionDragonSize();
    }

    public void RemoveActionDragon(MapDragon mapDragon)
    {
        if (!dtActionDragon.ContainsKey(mapDragon.DragonInfo.dNo))
        {
            return;
        }

        UIHelper.SetActive(dtActionDragon[mapDragon.DragonInfo.dNo], false);
        dtActionDragon.Remove(mapDragon.DragonInfo.dNo);

        if (dtActionDragon.Count == 0)
        {
            // When the last action dragon leaves, the public icons, if there are any, are redrawn
            // and shown in its place; otherwise the widget hides.
            if (ltPublicDragon.Count > 0)
            {
                for (int i = 0; i < ltPublicDragon.Count; i++)
                {
                    imgPublicDragons[i].sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("icon_{0}", ltPublicDragon[i]));
                    UIHelper.SetActive(imgPublicDragons[i], true);
                }

                goPublicDragons.SetActive(true);
                UIHelper.SetActive(trActionDragons, false);
                return;
            }

            Hide();
        }
        else
        {
            SetActionDragonSize();
        }
    }

    public void SetActionDragonSize()
    {
        // Shrinks by 5% per action dragon, e.g. 3 dragons give 0.85; the x scale is negated,
        // mirroring the group horizontally.
        float mul = dtActionDragon.Count == 0 ? 1 : 1 - 0.05f * dtActionDragon.Count;
        trActionDragons.localScale = new Vector3(-mul, mul, 1);
    }

    public void AddPublicDragon(int dNo)
    {
        if (ltPublicDragon.Contains(dNo))
        {
            return;
        }

        // While action dragons are showing, the number is only recorded; SetData or
        // RemoveActionDragon draws it later.
        if (dtActionDragon.Count == 0)
        {
            goPublicDragons.SetActive(true);
            // The count before Add serves as the slot index, so the new dragon fills the next
            // slot.
            imgPublicDragons[ltPublicDragon.Count].sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("icon_{0}", dNo));
            UIHelper.SetActive(imgPublicDragons[ltPublicDragon.Count], true);
        }

        ltPublicDragon.Add(dNo);
    }

    public void RemovePublicDragon(int dNo)
    {
        if (!ltPublicDragon.Contains(dNo))
        {
            return;
        }

        ltPublicDragon.Remove(dNo);
        // Redraws the remaining numbers into slots 0..n-1 to keep them contiguous, then
        // deactivates slot n; e.g. removing 7 from [4,7,9] redraws 4 and 9 and hides slot 2.
        for (int i = 0; i < ltPublicDragon.Count; i++)
        {
            imgPublicDragons[i].sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Dragon", string.Format("icon_{0}", ltPublicDragon[i]));
        }
        UIHelper.SetActive(imgPublicDragons[ltPublicDragon.Count], false);

        if (dtActionDragon.Count == 0 && ltPublicDragon.Count == 0)
        {
            Hide();
        }
    }
}
