using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// Base for every map object. It tracks the tile footprint, attached map UI, ambience sound and
/// draw order.
/// </summary>
public class MapObject : MonoBehaviour , IWebResponseHandler
{
	protected const string PATH_OBJECT_PREFAB = "Base/Map/Prefabs/Object";

	/// <summary> Object 본체와 UIBehaviour(UI) 를 참조합니다. 본체 없이 UIBehaviour 만 떠있는 경우도 참조 될 수 있습니다. </summary>
	private UIBehaviour uiBehaviour;

	/// <summary> 엔피시옹 위에 떠있는 아이콘형 UI </summary>
	private MapUIIcon mapUIIcon;

	/// <summary> 엔피시옹 캐릭터 머리위에 항시 떠있는 UI, 야생아루 이름 표시 UI 처럼 획일적 레퍼런스 참조가 필요할 때만 개별 변수로 할당 </summary>
	private MapUIBehaviour mapUIBehaviour;

	private System.Collections.Generic.List<MapUIBehaviour> mapUIBehaviours = new System.Collections.Generic.List<MapUIBehaviour>();

	private string ambienceSoundID;

	[SerializeField]
	private Transform trMapUI;

	[SerializeField]
	private MapTile standardTile = null;
	public bool isTutorialUnlock { get; protected set; }

	private MapTile oldStandardTile = null;

	private List<MapTile> ltTile;

	/// <summary> Object base gameobject </summary>
	[HideInInspector]
	public Transform trResource;

	public SkeletonAnimation skeletonAnimation;

	public BoxCollider2D boxCollider;

	public int OldPosX{get;set;}

	public int OldPosY { get; set; }

	public bool OldRotate { get; set; }

	public bool IsShowingIcon { get { return null != mapUIIcon; } }

	public string IsShowingIconName { get{ if (null == mapUIIcon) return null;	return mapUIIcon.IconSpriteName;}}
	


    public virtual int X { get; set; }

    public virtual int Y { get; set; }

	public virtual int SizeX { get { return 1; } }

	public virtual int SizeY { get { return 1; } }

	public virtual bool Rotate { get; set; }

	public virtual String SortingLayerName { get { return skeletonAnimation.meshRenderer.sortingLayerName; } set { skeletonAnimation.meshRenderer.sortingLayerName = value; } }

    public virtual int RenderOrder { get; set; }

	public virtual bool IsMove { get { return true; } }

	public virtual bool IsEditable { get; set; }

	public virtual bool IsWater { get { return false; } }

	public UIBehaviour UIBehaviour { get { return uiBehaviour; } set { uiBehaviour = value; } }

	public MapUIBehaviour MapUIBehaviour
	{
		get 
		{ 
			// The first attached map UI is the primary one. Returns null when none is attached.
			if (null == mapUIBehaviours || 0 == mapUIBehaviours.Count) 
				return null; 
			return mapUIBehaviours[0];
		}
	
	}

	public List<MapUIBehaviour> MapUIList
	{
		get { return mapUIBehaviours; }
	}

	public Transform MapUIParent { get { return trMapUI; } }

	public AudioSource audioSourceEffectAmbience { get; private set; }

    /// <summary> 이전에 엔피시옹의 타일위치를 받고있었는지 </summary>
    public virtual MapTile OldStandardTile 
	{
		get { return oldStandardTile; }
		set { oldStandardTile = value; }
	}

	public virtual MapTile StandardTile
	{
		get 
		{ 
			return standardTile; 
		}

		set 
		{
			// 현재 StandardTile 이 null 이 아닐 경우 old 로 보내 줌.
			if (null == StandardTile) {
				OldStandardTile = value;
			} else {
				OldStandardTile = StandardTile;
			}

			standardTile = value;
			// Every tile change rebuilds the footprint list.
			SetTiles ();
		}
	}

	public List<MapTile> Tiles
	{
		get { return ltTile; }
		protected set { ltTile = value; }
	}

	private void Awake()
	{
		OnAwake ();
	}

	/// <summary>
	/// MapUIList 로부터 동일한 타입의 MapUIBehaviour 를 검색해 캐스팅 결과를 리턴 합니다.
	/// </summary>
	/// <returns> 검색된 MapUIBehaviour, 없으면 null </returns>
	public T GetMapUI<T>() where T : MapUIBehaviour
	{
		MapUIBehaviour found = MapUIList.Find((MapUIBehaviour item) =>
		{
			// Matches the exact attribute type only, so subclasses of T are not found.
			return (item.Attribute.Type == typeof(T));
		});

		if (null == found)
			return null;

		return (T)(object)found;
	}

	protected virtual void OnEnable()
	{
		// Ambience sound .. 
		if (!string.IsNullOrEmpty(ambienceSoundID)) 
		{
			// The ambience ID outlives OnDisable, so re-enabling resumes the sound. Only Init
			// clears the ID.
			audioSourceEffectAmbience = SoundManager.PlayAmbience(ambienceSoundID, this, 1.0f, 10.0f);
		}
	}

	protected virtual void OnDisable()
	{
		if (null != audioSourceEffectAmbience)
		{
			StopAmbienceSound();
		}
	}

	/// <summary> 타일 리스트 정리를 담당합니다. </summary>
	protected virtual void SetTiles()
	{
		if (null != standardTile)
		{
			// The footprint is SizeX by SizeY tiles from the standard tile. The old list is passed
			// in, and a null standard tile leaves the list unchanged.
			ltTile = SingletoneObject<MapManager>.Instance.GetTiles(standardTile.X, standardTile.Y, SizeX, SizeY, ltTile);
		}
	}

	/// <summary> 오브젝트 Awake 가 일어나는 시점에 호출 되는 함수입니다. (기본형) </summary>
	protected virtual void OnAwake()
	{
		// 참조 세팅..
		if (null == trResource)
		{
			// Prefab layout is required here: the resource is child 0, the skeleton sits two
			// levels below it, and a child named "MapUI".
			trResource = transform.GetChild(0);
		}

		if (null == trMapUI)
		{
			trMapUI = transform.Find("MapUI");
		}

		if (null == skeletonAnimation)
		{
			skeletonAnimation = trResource.GetChild(0).GetChild(0).GetComponent<SkeletonAnimation>();
		}
	}

	/// <summary> 업데이트 문 </summary>
	public virtual void OnUpdate() 
	{
		
	}

	/// <summary> 풀링시작시 초기화 함수, 런타임에 특정 MapUIList 아이템만 초기화 하고 싶을때는 override </summary>
	public virtual void Init()
	{
		for (int i = 0; i < MapUIList.Count; i++)
		{
			MapUIList[i].Init();
		}
		MapUIList.Clear();

		// The ambience ID is cleared so a pooled object reused later does not replay the old
		// sound.
		StopAmbienceSound(true);

        // Balances AddSkeletonAnimation in SetResource.
        SingletoneObject<GameManager>.Instance.RemoveSkeletonAnimation(skeletonAnimation);
    }

	/// <summary> 리소스 세팅의 주 어댑터 함수, 오브젝트 종류에 따라 override 되어 각각 형태에 맞게 구현됩니다. </summary>
	public virtual void SetResource()
	{
		SetCollider();

		// Only skeletons with data are registered, so GameManager can pause and resume them.
		if (null != skeletonAnimation.skeletonDataAsset)
		{
			// 스파인 인스턴스 일시정지 처리를 위함. ( Pause, Resume 관련 - GameManager 에서 컨트롤 )
			SingletoneObject<GameManager>.Instance.AddSkeletonAnimation(skeletonAnimation);
		}
	}
	/// <summary> 터치시 충돌 영역 설정. 오브젝트 종류에 따라 override 되어 각각 형태에 맞게 구현됩니다.</summary>
	public virtual void SetCollider() {}

	public virtual void ActivateEditModeEvent()
	{
		if (null != MapUIBehaviour)
		{
			UIHelper.SetActive(trMapUI, false);
		}
	}

	/// <summary> 편집모드에서 일반모드로 전환되는 시점에 일어나는 이벤트 </summary>
	public virtual void DeactivateEditModeEvent()
	{
		if (null != MapUIBehaviour)
		{
			UIHelper.SetActive(trMapUI, true);
		}
	}

	public virtual void PlayAmbienceSound(string soundID)
	{
		ambienceSoundID = soundID;
		audioSourceEffectAmbience = SoundManager.PlayAmbience(soundID, this, 1.0f, 10.0f);
	}

	public virtual void StopAmbienceSound(bool bClearID = false)
	{
		if (null != audioSourceEffectAmbience)
		{
			SoundManager.StopEffectAmbienceSound(this);
			audioSourceEffectAmbience = null;
		}

		if (bClearID)
			ambienceSoundID = null;
	}

	public virtual void PlayEffectSound() { }

	/// <summary> 오브젝트 터치시 알림 UI, 팝업 UI 등 처리 </summary>
	public virtual void ShowUI()
	{
        // isTutorialUnlock is one-shot. It admits a single tap during the tutorial and is cleared
        // right after.
        if (TutorialManager.IsPlaying && false == isTutorialUnlock) return;
		PlayEffectSound();
        isTutorialUnlock = false;
	}

	public virtual void HideUI()
	{
		// 오브젝트 클릭시 참조하고 있는 UI popup 및 애셋을 닫음
		if (null == uiBehaviour)			
			return;
		uiBehaviour.Hide();
		uiBehaviour = null;
	}

	public virtual void ShowMapUIIcon(string spriteName, UIEventDelegate uiEvent = null)
	{
		Sprite sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth1/Depth1", spriteName);
		ShowMapUIIcon(sprite, uiEvent);
	}

	public virtual void ShowMapUIIcon(Sprite spriteIcon, UIEventDelegate uiEvent = null)
	{
		mapUIIcon = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIIcon>(this);
		if (null != mapUIIcon)
		{
			mapUIIcon.SetIcon(spriteIcon, uiEvent);
		}
	}

	public virtual void CheckIconCondition()
	{

	}

	public virtual void HideMapUIIcon()
	{
		// The icon is looked up again in MapUIList rather than taken from the cached field.
		mapUIIcon = GetMapUI<MapUIIcon>();
		if (null != mapUIIcon)
		{
			mapUIIcon.Hide();
		}
	}

	public virtual void ShowMapUISpeechBubble(string strMsg)
	{
		MapUISpeechBubble mapUISpeechBubble = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUISpeechBubble>(this);

		if (mapUISpeechBubble != null)
		{
			mapUISpeechBubble.SetMessage(strMsg);
		}
	}

	// 맵에서 움직임..
	public virtual void Move(MapTile moveTile)
	{
		
	}

	// 회전 미구현
	public virtual void Rotation(bool? bRotate = null)
	{
		
	}

	public virtual void RefreshItem()
	{
	}

	public virtual void RefreshRenderOrder()
	{
		// 30000 + 2767 = 32767, the top of Unity's 16-bit sorting order. Larger X + Y draws
		// further back. For example, an unrotated 1x1 object at X=3, Y=4 gets 32767 - (7 * 81 + 2)
		// = 32198.
		const int margin = 80;

		if (Rotate)
		{
			// Rotated objects use their smaller side, unrotated ones their larger side.
			int bigSizeBase = SizeX < SizeY ? SizeX : SizeY;
			RenderOrder = 30000 + 2767 - ((X + Y) * (bigSizeBase + margin) + bigSizeBase * 2);
		}
		else
		{
			int bigSizeBase = SizeX > SizeY ? SizeX : SizeY;
			RenderOrder = 30000 + 2767 - ((X + Y) * (bigSizeBase + margin) + bigSizeBase * 2);
		}

		// MapUIBehaviour 는 부모 (Object)의 renderorder 를 상속하되 그/다음 renderorder 로 
		// 상대적인 수치를 제공해야 하므로 +1, +2... 순으로 재계산된 벨류를 강제로 넘김

		if (null != MapUIBehaviour)
		{
			// This runs after the object's own order is set, so the UI offsets from the new value.
			MapUIBehaviour.RefreshRenderOrder();
		}
	}
    
    public void TutorialUnlock()
    {
        isTutorialUnlock = true;
    }

    public virtual void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        
    }
}
