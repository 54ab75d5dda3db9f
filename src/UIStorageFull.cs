/*
 * Popup shown when storage is full. It plays the storage-over sound on show and enables its
 * upgrade button from the user's upgrade state. The upgrade button gathers the next extension
 * level's required items, opens the upgrade popup with UserManager.StorageUpgrade as the callback,
 * and hides itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIStorageFull), UniqueID = "UIStorageFull", PrefabPath = "Depth3/UIStorageFull", IsMovable = true)]
public class UIStorageFull : UIBehaviour
{
	public Text txtTitle;
	public UIButton UpgradeBtn;

	protected override void OnEnable()
	{
		base.OnEnable();

		UpgradeBtn.interactable = SingletoneObject<UserManager>.Instance.StorageUpgradeState;
	}

    // 상속받아서 하는걸로 변경
    public override void PlayUIShowSound()
    {
        SoundManager.Play(ESoundEffect.STORAGE_OVER);
    }


	public void OnButtonUpgrade()
	{
		Dictionary<int, int> dicReward = new Dictionary<int, int>();

		// The next level comes from UserManager.StorageExtend + 1 rather than from a storage info
		// object.
		CfgExtendStorage exCfg = CfgExtendStorage.Get(SingletoneObject<UserManager>.Instance.StorageExtend + 1);
		if (exCfg.item1_cnt > 0)
			dicReward.Add(exCfg.item1_no, exCfg.item1_cnt);
		if (exCfg.item2_cnt > 0)
			dicReward.Add(exCfg.item2_no, exCfg.item2_cnt);
		if (exCfg.item3_cnt > 0)
			dicReward.Add(exCfg.item3_no, exCfg.item3_cnt);

		UIUpgrade.Show("TXT_STORAGE_FULL", "BTN_UPGRADE", dicReward, new UIEventDelegate(UserManager.Instance.StorageUpgrade));

		Hide();
	}
}
