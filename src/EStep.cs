/// <summary>
/// Lobby loading steps.
/// </summary>
enum EStep
{
	/// <summary>
	/// Values are implicit and rise in declaration order from 0 up to END, so reordering renumbers
	/// every later step.
	/// </summary>
	SERVER_ADDRESS_CHECK,
	SHOW_SELECT_SERVER_POPUP,
	SHOW_TERM,

	BUNDLE_CHECK,
	BUNDLE_DOWNLOAD_CONFIRM,
	BUNDLE_DOWNLOAD,
	BUNDLE_LOAD,

	CFG_CHECK,
	CFG_DOWNLOAD,

	ACCOUNT_CHECK,
	CREATE_ACCOUNT,
	LOGIN,

	USER_BASE,
	UI_PRELOAD,

	MAP_CREATE,
	BUILDING_CREATE,
	DRAGON_CREATE,
	ANIMAL_CREATE,
	NPC_CREATE,
	MONSTER_CREATE,

	END,			///< Last
}
