/*
 * Holds the game's shared constants, grouped into nested classes of Define: animation state names,
 * tile colors, database file settings, asset and bundle paths, server addresses, map geometry and
 * sorting orders, message keys, device strings, UI canvas names, tween times, tags, and building
 * IDs and level caps. Most values are compile-time constants or static readonly fields, and a few
 * are properties recomputed on every read. The only mutable shared state is SERVER's cached base
 * URL, which reads from and writes to WebManager. Size is a serializable width/height pair that
 * converts to and from Vector2. EffectAmbienceSoundOption bundles the settings for a positional
 * ambience sound.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Define
{
	#region AnimationState

	/// <summary>
	/// Several constants share one string, for example DRAGON_WALK_FRONT, ANIMAL_WALK_FRONT and the
	/// monster idle and attack names, so the rig that plays the clip decides which creature it
	/// applies to. The _f and _b suffixes select front or back facing.
	/// </summary>
	public class ANIMATION
	{
		public const string NONE = "";

		public const string DRAGON_ATTACK_1_FRONT = "attack1_f";
		public const string DRAGON_ATTACK_1_BACK = "attack1_b";

		public const string DRAGON_ATTACK_2_FRONT = "attack2_f";
		public const string DRAGON_ATTACK_2_BACK = "attack2_b";

		public const string DRAGON_DIE_FRONT = "die_f";
		public const string DRAGON_DIE_BACK = "die_b";

		public const string DRAGON_IDLE_FRONT = "idle_f";
		public const string DRAGON_IDLE_BACK = "idle_b";

		public const string DRAGON_WALK_FRONT = "walk_f";
		public const string DRAGON_WALK_BACK = "walk_b";

		public const string DRAGON_CHEER_FRONT = "cheer_f";
		public const string DRAGON_CLEAN_FRONT = "clean_f";
		/// <summary>
		/// This is a format template rather than a state name: string.Format(DRAGON_CLASS_SR_FRONT,
		/// 2) yields "class_sr_f_2".
		/// </summary>
		public const string DRAGON_CLASS_SR_FRONT = "class_sr_f_{0}";

		public const string EGG_IDLE = "egg_idle";
		public const string EGG_TOUCH = "egg_toouch";

		public const string HATCH_FINAL = "hatch_final";
		public const string HATCH_IDLE = "hatch_idle";
		public const string HATCH_READY = "hatch_ready";
		public const string HATCH_START = "hatch_start";
		public const string HATCH_START2 = "hatch_start2";
		public const string HATCH_START3 = "hatch_start3";

		public const string ANIMAL_FLY_FRONT = "fly_f";
		public const string ANIMAL_FLY_BACK = "fly_b";

		public const string ANIMAL_WALK_FRONT = "walk_f";
		public const string ANIMAL_WALK_BACK = "walk_b";

		public const string ANIMAL_IDLE_FRONT = "idle_f";
		public const string ANIMAL_IDLE_BACK = "idle_b";
		
		public const string ANIMAL_SPECIAL_FRONT = "special_f";
		public const string ANIMAL_SPECIAL_BACK = "special_b";

		public const string ANIMAL_JUMP_FRONT = "jump_f";
		public const string ANIMAL_JUMP_BACK = "jump_b";

		public const string NPC_FINDEGG_FRONT = "find_f";
		public const string NPC_FINDEGG_BACK = "find_b";
		
		public const string NPC_IDLE_NORMALEGG_FRONT = "idle_egg_f";
		public const string NPC_IDLE_NORMALEGG_BACK = "idle_egg_b";

		public const string NPC_IDLE_RAREEGG_FRONT = "idle_egg2_f";
		public const string NPC_IDLE_RAREEGG_BACK = "idle_egg2_b";

		public const string NPC_FLY_NORMALEGG_FRONT = "fly_egg_f";
		public const string NPC_FLY_NORMALEGG_BACK = "fly_egg_b";
		
		public const string NPC_FLY_RAREEGG_FRONT = "fly_egg2_f";
		public const string NPC_FLY_RAREEGG_BACK = "fly_egg2_b";
		
		public const string BUILDING_IDLE = "idle";
		public const string BUILDING_IDLE_1 = "idle_1";
		public const string BUILDING_IDLE_2 = "idle_2";
		public const string BUILDING_IDLE_3 = "idle_3";
		public const string BUILDING_IDLE_4 = "idle_4";
		
		public const string BUILDING_ACTION = "action";
		public const string BUILDING_COMPLETE = "complete";
		public const string BUILDING_CONSTUCTION = "constuction";
		public const string BUILDING_NONE = "none";
		
		public const string MONSTER_IDLE_FRONT = "idle_f";
		public const string MONSTER_IDLE_BACK = "idle_b";
		
		public const string MONSTER_ATTACK_1_FRONT = "attack1_f";
		public const string MONSTER_ATTACK_1_BACK = "attack1_b";

		public const string MONSTER_DIE_FRONT = "die_f";
		public const string MONSTER_DIE_BACK = "die_b";

		public const string MONSTER_EFFECT_APPEAR = "start";
		public const string MONSTER_EFFECT_DISAPPEAR = "end";
	}
	#endregion
	
	#region Color

	/// <summary>
	/// Each getter parses its hex string through CommonHelper.HexToColor on every access, so the
	/// colors are not cached.
	/// </summary>
	public class COLOR
	{
		public static Color TILE_POSSIBLE_BUILD   { get {return CommonHelper.HexToColor("00FF0096"); } }
		public static Color TILE_IMPOSSIBLE_BUILD { get {return CommonHelper.HexToColor("FF000096"); } }
		public static Color TILE_SHADOW		      { get {return CommonHelper.HexToColor("E6E6E696"); } }
	}
	#endregion

	#region DB

	/// <summary>
	/// ObscuredString comes from the anti-cheat library and keeps these strings obscured in memory.
	/// As static readonly fields, they are set once when the class is first used.
	/// </summary>
	public class DB
	{
		public static readonly ObscuredString DB_NAME	= "core.db";
		public static readonly ObscuredString DB_DIR	= "data";
		public static readonly ObscuredString DB_SECRET	= "YOUR_DB_SECRET";
	}
	#endregion

	#region Path

	public class PATH
	{
		/// <summary>
		/// Static initializers run in textual order, so ATLAS and BUILD_VERSION see an
		/// already-filled STREAMING_ASSET. If they were moved above it, string.Format would get
		/// null and produce "/Image/Atlas".
		/// </summary>
		public static readonly string STREAMING_ASSET = Application.streamingAssetsPath;
		public static readonly string ATLAS = string.Format("{0}/Image/Atlas", STREAMING_ASSET);
		public static readonly string BUILD_VERSION = string.Format("{0}/buildversion.def", STREAMING_ASSET);

		/// <summary>
		/// These are getters, not fields, so they are rebuilt on every read. The jar:...!/ form
		/// addresses a folder inside the APK archive, which Application.dataPath points to on
		/// Android.
		/// </summary>
		public static string BUNDLE_DEV		{ get { string _strResult = string.Empty; _strResult = string.Format("jar:{0}!/assets/Android/Dev", Application.dataPath);     return _strResult; } }
        public static string BUNDLE_QA		{ get { string _strResult = string.Empty; _strResult = string.Format("jar:{0}!/assets/Android/QA", Application.dataPath);		return _strResult; } }
        public static string BUNDLE_RELEASE	{ get { string _strResult = string.Empty; _strResult = string.Format("jar:{0}!/assets/Android/Release", Application.dataPath); return _strResult; } }

		/// <summary>
		/// This path is relative to the project root, unlike the three below, which are absolute
		/// paths under Application.dataPath.
		/// </summary>
		public const string BUNDLE_TARGET		= "Assets/_Bundle";

		public static readonly string BASE_BUNDLE		= string.Format("{0}/_Bundle/Base", Application.dataPath);
		public static readonly string LANGUAGE_BUNDLE	= string.Format("{0}/_Bundle/Lang", Application.dataPath);
		public static readonly string NATION_BUNDLE		= string.Format("{0}/_Bundle/Nation", Application.dataPath);

		/// <summary>
		/// These are relative asset paths beginning with the Base folder and are joined to a root
		/// by their callers.
		/// </summary>
		public const string SOUND_BGM = "Base/Sound/BGM";
		public const string SOUND_EFFECT = "Base/Sound/Effect";
		public const string SOUND_VOICE = "Base/Sound/Voice";
		public const string SOUND_EFFECT_AMBIENCE = "Base/Sound/Effect/Ambience";
	}
	#endregion

	#region Server

	public class SERVER
	{
		/// <summary>
		/// The getter allocates a new array on each call, so a caller that changes its copy does
		/// not affect later reads.
		/// </summary>
		public static ObscuredByte[] ENCRYPT_FIX_KEY
		{
			get
			{
				return new ObscuredByte[] { 0, 0, 0, 0 };
			}
		}

		/// <summary>
		/// This is the cache shared by the BASE_URL getter and setter.
		/// </summary>
		private static ObscuredString base_url = string.Empty;
		/// <summary>
		/// With a DEV connection, or when WebManager has no URL, every read overwrites the cache
		/// with SYMBOL_BASE_URL. Otherwise the cache is filled from WebManager only while it is
		/// empty. For example, a first non-DEV read with URL A caches A, and it keeps returning A
		/// even if WebManager's URL later becomes B without going through this setter.
		/// </summary>
		public static string BASE_URL
		{
			get
			{
				if(WebManager.ConnectedServer == EServer.DEV || string.IsNullOrEmpty(WebManager.CONNECTED_SERVER_URL))
				{
					base_url = SYMBOL_BASE_URL;
					
				}
				else
				{
					if(string.IsNullOrEmpty(base_url))
					{
						base_url = WebManager.CONNECTED_SERVER_URL;
					}
				}

				return base_url;
			}
			set
			{
				// The chained assignment stores the value in WebManager.CONNECTED_SERVER_URL and
				// in the cache. Setting null or empty makes the next read fall back to
				// SYMBOL_BASE_URL.
				base_url = WebManager.CONNECTED_SERVER_URL = value;
			}
		}

		public static string SYMBOL_BASE_URL 
		{ 
			get
			{
                return "http://api.game.example:4000/_route.hb";
			}
		}
		/// <summary>
		/// The template has three placeholders that callers fill with string.Format.
		/// </summary>
		public static ObscuredString BUNDLE_BASE_URL	{ get { return "http://api.game.example:4000/download/{0}/{1}/{2}"; } }


	}
	#endregion
	
	#region Map
	public class MAP
	{
		/// <summary>
		/// The grid is 75 tiles along X and 80 along Y.
		/// </summary>
		public const int MAX_X = 75;
		public const int MAX_Y = 80;
		public const int CAMERA_EDGE_MOVE_RANGE = 80;
		public const int MIN_MOVABLE_TILE = 5;

		/// <summary>
		/// Tiles are 2:1 diamonds in world units, and each half constant is exactly half of the
		/// full size.
		/// </summary>
		public const float TILE_WITDH 		= 1.64f;
		public const float TILE_HEIGHT		= 0.82f;
		public const float TILE_WITDH_HALF	= 0.82f;
		public const float TILE_HEIGHT_HALF	= 0.41f;

		// 스케일, 높이
		public const float EDIT_MODE		= 3.0f;
		public const float EDIT_MODE_PRESS	= 3.0f;
		public const float BUY_BUILDING_OFF	= 0.5f;
		public const float TILE_TAKE_OFF	= 0.25f;
		public const float TILE_LANDING_COLOR = 0.3f;	// 타일 착지 표시 비율

		/// <summary>
		/// Unity resolves sorting layers by name, so these strings must match the project's sorting
		/// layer names exactly, including spacing and case.
		/// </summary>
		public const string SORTING_LAYER_DEFAULT					= "Default";
		public const string SORTING_LAYER_BTWEEN_DEFAULT_TERRAIN	= "Btween Default And Terrain";

		public const string SORTING_LAYER_TERRAIN					= "Terrain";
		public const string SORTING_LAYER_BTWEEN_TERRAIN_TILE		= "Btween Terrain And Tile";
		
		public const string SORTING_LAYER_TILE						= "Tile";
		public const string SORTING_LAYER_BTWEEN_TILe_OBJECT		= "Btween Tile And Object";

		public const string SORTING_LAYER_OBJECT					= "Object";
		public const string SORTING_LAYER_BTWEEN_OBJECT_MAPUI		= "Btween Object And MapUI";
		
		public const string SORTING_LAYER_MAPUI						= "MapUI";
		public const string SORTING_LAYER_BTWEEN_MAPUI_TOP			= "Btween MapUI And Top";

		public const string SORTING_LAYER_TOP						= "Top";

		// Order

		public const int ORDER_PAVEMENT								= 2;


		// EDIT_MODE_ON
		public const int ORDER_EDIT_TILE_SHADOW						= 32761;
		/// <summary>
		/// The edit-mode orders sit at the top of Unity's signed 16-bit sortingOrder range, where
		/// 32767 is the maximum. Within a layer they draw shadow, base, valid, object and then
		/// invalid, so an invalid marker appears above the object being placed.
		/// </summary>
		public const int ORDER_EDIT_TILE_BASE						= 32762;
		public const int ORDER_EDIT_TILE_VALID						= 32763;
		public const int ORDER_EDIT_OBJECT							= 32764;
		public const int ORDER_EDIT_TILE_INVALID					= 32767;
		
		/// <summary>
		/// This is the distance between the centers of diagonally adjacent tiles: sqrt(0.82² +
		/// 0.41²) = sqrt(0.8405), about 0.917.
		/// </summary>
		public static readonly float TILE_TO_TILE_DISTNACE			= Mathf.Pow(Mathf.Pow(TILE_WITDH_HALF,2) + Mathf.Pow(TILE_HEIGHT_HALF, 2), 0.5f);
		/// <summary>
		/// Both values are offsets with only a Y component, the first used for a building being
		/// bought and the second for a tile lifted off the map.
		/// </summary>
		public static readonly Vector3 BUY_BUILDING_POS				= new Vector3(0.0f, 2.0f, 0.0f);
		public static readonly Vector3 TAKE_OFF_POS					= new Vector3(0.0f, 0.35f, 0.0f);
	}
	#endregion

	#region Message

	public class MESSAGE
	{
		/// <summary>
		/// Listeners match on the string value, which here differs from the constant's name, so
		/// they must reference the constant rather than retype the text.
		/// </summary>
		public const string MAP_DRAW_COMPLETE		= "MAP_CREATE_COMPLETE";
		public const string MAP_DRAW_BUILDING_COMPLETE = "MAP_DRAW_BUILDING_COMPLETE";
		public const string MAP_DRAW_DRAGON_COMPLETE= "MAP_DRAW_DRAGON_COMPLETE";
		public const string MAP_DRAW_ANIMAL_COMPLETE= "MAP_DRAW_ANIMAL_COMPLETE";
		public const string MAP_DRAW_NPC_COMPLETE	= "MAP_DRAW_NPC_COMPLETE";

		public const string CHANGE_SERVER			= "CHANGE_SERVER";

		public const string DOWNLOAD_CONFIRM_BUNDLE		= "DOWNLOAD_CONFIRM_BUNDLE";
		public const string DOWNLOAD_BUNDLE				= "DOWNLOAD_BUNDLE";
		public const string LOAD_BUNDLE					= "LOAD_BUNDLE";
		public const string LOAD_COMPLETE_BUNDLE		= "LOAD_COMPLETE_BUNDLE";

		public const string UI_PRELOAD_COMPLETE		= "UI_PRELOAD_COMPLETE";

		public const string UPDATE_LOCALIZATION		= "UPDATE_LOCALIZATION";
		public const string UPDATE_UI				= "UPDATE_UI";
        public const string UPDATE_UI_NEED_ITEM     = "UPDATE_UI_NEED_ITEM ";
        public const string UPDATE_STORAGE          = "UPDATE_STORAGE";
        public const string UPDATE_UI_DRAGON        = "UPDATE_UI_DRAGON";
		public const string TUTORIAL_START			= "TUTORIAL_START";
		public const string TUTORIAL_SEQUENCE_UPDATE= "TUTORIAL_SEQUENCE_UPDATE";
		public const string TUTORIAL_END			= "TUTORIAL_END";
		public const string TUTORIAL_NO_PROCEED		= "TUTORIAL_NO_PROCEED";

		public const string ANIMAL_CENTER_REFRESH_GROUP		= "ANIMAL_CENTER_REFRESH_GROUP";
		public const string ADD_SLOT				= "ADD_SLOT";
        public const string UPDATE_DELIVERY_LIST    = "UPDATE_DELIVERY_LIST";
        
        public const string DOCK_START_SAIL         = "DOCK_START_SAIL";
        public const string USER_LEVEL_UP_REFRESH   = "USER_LEVEL_UP_REFRESH";
        public const string SPIRIT_SHOP_BUY_ITEM_BUTTON_CLICK = "SPIRIT_SHOP_BUY_ITEM_BUTTON_CLICK";

    }

	#endregion

	#region Device
	public class DEVICE
	{
		/// <summary>
		/// All three values are fixed strings returned by getters.
		/// </summary>
		public static string MARTKET_TYPE			{ get{return "GOOGLE"; } }
		public static string PLATFORM_TYPE			{ get{return "Android"; } }
		public static string TARGET_BUILD_PLATFORM_TOSTRING		{ get { return "Android"; } } 
	}
	#endregion

	#region UI
	public class UI
	{
		/// <summary>
		/// These are GameObject names of the canvases, compared as plain strings.
		/// </summary>
		public const string UIGAMECANVAS			= "UIGameCanvas";
		public const string UICANVAS				= "UICanvas";
		public const string UIMENUCANVAS			= "UIMenuCanvas";
		public const string UIPOPUPCANVAS			= "UIPopupCanvas";
		public const string UISYSTEMCANVAS			= "UISystemCanvas";

		// Tween Default Value
		public const float TWEEN_UI_ENABLE			= 0.2f; 
		public const float TWEEN_UI_DISABLE			= 0.2f;
		public const float TWEEN_BUTTON_DOWN		= 0.1f;
		public const float TWEEN_BUTTON_UP			= 0.2f;
		public const float TWEEN_UI_DIM				= 0.7f;

		// Etc
		public const float QUEST_GOAL_HEIGHT_MAXCOUNT		= 3.0f;
		public const float QUEST_HEIGHT_MAXCOUNT			= 3.0f;
		public const float EVENT_HEIGHT_MAXCOUNT			= 3.0f;
		public const float SERVER_SELECTION_BUTTON_HEIGHT_MAXCOUNT      = 5.0f;
		public const float FIELD_WIDTH_MAXCOUNT				= 7.0f;
		public const float DRAGONPLACEMENT_WIDTH_MAXCOUNT	= 6.0f;
		public const int   EGGLISTMAXCOUNT					= 7;

		// Toast
		public const float TWEEN_UI_TOAST_STAY		= 0.7f;
	}

	public class TAG
	{
		/// <summary>
		/// Inside TAG, an unqualified UI or MAP refers to these nested classes rather than
		/// Define.UI or Define.MAP, so outside code writes Define.TAG.UI.CAMERA.
		/// </summary>
		public class UI
		{
			public const string CAMERA		= "UI.CAMERA";
			public const string CANVAS_FRONT= "UI.CANVAS.FRONT";
			public const string CANVAS_MIDDLE= "UI.CANVAS.MIDDLE";
			public const string CANVAS_BACK	= "UI.CANVAS.BACK";
		}

		public class MAP
		{
			public const string CAMERA	= "MAP.CAMERA";
			public const string CANVAS	= "MAP.CANVAS";
		}
	}
	#endregion

	#region BUILDING
	public class BUILDING
	{
		public const int PUBLIC_MAX_LEVEL = 9;
		public const int BANK_MAX_LEVEL   = 5;
		
		/// <summary>
		/// The building type IDs are not contiguous: 1000 to 1004, then 1008 and 1012.
		/// </summary>
		public const int DRAGON_HALL     = 1000;

		public const int DELIVERY        = 1001;
		public const int STORAGE         = 1002;
		public const int AIRPORT         = 1003;
		public const int DRAGON_SUMMON   = 1004;

		public const int BANK         = 1008;

		public const int ANIMAL_CENTER = 1012;

		public const int BANK_MAX_COLLECT  = 5;
		public const int BANK_OFFLINE_COIN_M = 150;
		public const int BANK_OFFLINE_COIN_L = 500;
	}
	#endregion

	#region DRAGON
	public class DRAGON
	{
		public const int DRAGON_MAX_LEVEL = 9;
	}
	#endregion

	#region NPC
	public class NPC
	{
		// 스페셜 확률
		public const int EGG_SUPERRARE_VALUE = 5; 
	}
	#endregion
}


/// <summary>
/// The Serializable attribute and public fields let Unity and serializers store this type by value.
/// </summary>
[Serializable]
public class Size
{
	public int width;
	public int height;

	public Size() { }
	public Size(int width, int height)
	{
		this.width	= width;
		this.height	= height;
	}

	public int Area
	{
		get
		{
			// The product is unchecked int multiplication, for example Size(3, 4).Area is 12.
			return this.width * this.height;
		}
	}

	public int MaxSize()
	{
		// When width equals height, height is returned, which is the same value.
		return this.width > this.height ? this.width : this.height;
	}

	/// <summary>
	/// This compares by value, so two distinct instances with equal fields return true. If either
	/// argument is null, even when both are, it returns false.
	/// </summary>
	public static bool CompareTo(Size src, Size dest)
	{
		if(src == null || dest == null)
			return false;

		if(src.width != dest.width || src.height != dest.height)
			return false;

		return true;
	}

	/// <summary>
	/// The cast truncates toward zero, so (2.9, -1.7) becomes width 2 and height -1.
	/// </summary>
	public static implicit operator Size(Vector2 v)
	{
		return new Size((int)v.x, (int)v.y);
	}

	public static implicit operator Vector2(Size size)
	{
		// Converting a null Size throws a NullReferenceException.
		return new Vector2(size.width, size.height);
	}
	
	public override string ToString()
	{
		return string.Format("Width : {0}, Height : {1}", width, height);
	}
}

/// <summary>
/// This is a plain holder whose properties all stay settable after construction.
/// </summary>
public class EffectAmbienceSoundOption
{
	/// <summary>
	/// The name argument comes first, although its property is declared last.
	/// </summary>
	public EffectAmbienceSoundOption(string _ObjectName, Vector2 _Vector2, float _spatialBlend, AudioRolloffMode _rolloffMode, float _minDistance, float _maxDistance)
	{
		this.vPos			= _Vector2;
		this.spatialBlend	= _spatialBlend;
		this.rolloffMode	= _rolloffMode;
		this.minDistance	= _minDistance;
		this.maxDistance	= _maxDistance;
		this.ObjectName		= _ObjectName;
	}

	public Vector2 vPos { get; set; }
	public float spatialBlend { get; set; }
	public AudioRolloffMode rolloffMode { get; set; }
	public float minDistance { get; set; }
	public float maxDistance { get; set; }
	public string ObjectName { get; set; }
}
