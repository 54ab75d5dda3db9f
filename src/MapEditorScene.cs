/*
 * Opens the map in admin edit mode for the current user, creating the managers it needs first.
 */
using UnityEngine;

public class MapEditorScene : BaseScene
{
	private int nCurrCfgUpdateTime;

	private void Awake()
	{
		// Other managers are created only in play mode; MapManager is always loaded from its
		// prefab path.
		if (Application.isPlaying == true)
		{
			SingletoneObject<WebManager>.CreateInstance();
			SingletoneObject<DataManager>.CreateInstance();
			SingletoneObject<ResourceManager>.CreateInstance();
			SingletoneObject<SoundManager>.CreateInstance();
			SingletoneObject<UIManager>.CreateInstance();
			SingletoneObject<TouchManager>.CreateInstance();
			SingletoneObject<BuildingController>.CreateInstance();
			SingletoneObject<DragonController>.CreateInstance();
		}

		SingletoneObject<MapManager>.CreateInstance("Base/Manager/MapManager");
	}

	private void Start()
	{
		SingletoneObject<MapManager>.Instance.IsEditModeForAdmin = true;
		SingletoneObject<MapManager>.Instance.DrawMap(UserManager.USER);
	}
}
