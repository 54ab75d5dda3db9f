/*
 * Popup shown when an item post can't be claimed because storage is full, offering a storage
 * upgrade. Showing it plays the storage-over sound effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;


[UIAttribute(Type = typeof(UIPostStorageFull), UniqueID = "PostStorageFull", PrefabPath = "Depth3/UIPostStorageFull", IsMovable = true)]
public class UIPostStorageFull : UIBehaviour
{
    public Text txtTitle;
    public UIButton UpgradeBtn;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Checked again each time the popup is enabled, so the button follows UserManager's
        // current upgrade state.
        this.UpgradeBtn.interactable = SingletoneObject<UserManager>.Instance.StorageUpgradeState;
    }

    public override void PlayUIShowSound()
    {
        SoundManager.Play(ESoundEffect.STORAGE_OVER, 0f, false);
    }

    public void OnButtonUpgrade()
    {
        Dictionary<int, int> vChange = new Dictionary<int, int>();
        // Costs come from the config row for the next extend level, one above the current
        // StorageExtend.
        CfgExtendStorage info = CfgExtendStorage.Get(SingletoneObject<UserManager>.Instance.StorageExtend + 1);
        // Only item slots with a positive count become entries in the cost map, so at most three
        // reach UIUpgrade.
        if (info.item1_cnt > 0)
            vChange.Add(info.item1_no, info.item1_cnt);
        if (info.item2_cnt > 0)
            vChange.Add(info.item2_no, info.item2_cnt);
        if (info.item3_cnt > 0)
            vChange.Add(info.item3_no, info.item3_cnt);

        // StorageUpgrade is passed as the confirm callback, and this popup hides straight away
        // either way.
        UIUpgrade.Show("TXT_STORAGE_FULL", "BTN_UPGRADE", vChange, new UIEventDelegate(SingletoneObject<UserManager>.Instance.StorageUpgrade));

        this.Hide(null);
    }
}
