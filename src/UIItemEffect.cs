using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// An icon that flies from where something was gained to the counter or button that receives it
/// (coins to the coin counter, products to the storage, a building to the shop button), growing
/// on the way and shrinking as it lands. On landing it plays its sound, runs its callback and hides
/// itself, going back to UserManager's pool. Effects shown in a burst leave one after another.
/// </summary>
public class UIItemEffect : MonoBehaviour
{
	#region Const
	private const string PREFAB_PATH = "Base/UI/Parts/UIItemEffect";
	/// <summary> Flight time in seconds. </summary>
	private const float DURATION = 0.8f;
	/// <summary> Gap between effects leaving in the same burst. </summary>
	private const float STAGGER = 0.08f;
	/// <summary> How far the curve bows out, as a share of the flight distance. </summary>
	private const float CURVE_RATIO = 0.3f;
	/// <summary> Scale a building thumbnail starts at when it leaves the map. </summary>
	private const float MAP_BUILDING_SCALE = 2f;
	#endregion

	#region Component
	public Image imgItem;
	public Text txtCount;
	public Image imgTrail;
	#endregion

	#region Cache
	private RectTransform _rectTransform;
	private Vector2 defaultSize;
	private bool bInitSize;

	private Vector3 startPos;
	private Vector3 endPos;
	private Transform target;
	private bool useCurve;
	private bool inverseCurve;
	private float scaleRatio = 1.5f;
	private float startScale = 1f;
	private UnityAction callback;
	private ESoundEffect eSound = ESoundEffect.NONE;

	private bool bPlaying;
	private float fStartTime;

	/// <summary>
	/// Marks effects that UserManager.ClearMoveItemEffect resets.
	/// </summary>
	[HideInInspector]
	public bool clear;
	#endregion

	#region Property
	public RectTransform rectTransform
	{
		get
		{
			if (null == _rectTransform) _rectTransform = GetComponent<RectTransform>();
			return _rectTransform;
		}
	}

	public bool IsPlaying { get { return bPlaying && gameObject.activeSelf; } }

	/// <summary>
	/// Where the flight ends: the target's current position when one was given, so it follows a
	/// panel that slides meanwhile.
	/// </summary>
	private Vector3 EndPosition { get { return null != target ? target.position : endPos; } }
	#endregion

	#region Create
	/// <summary>
	/// Returns null if the prefab fails to load.
	/// </summary>
	public static UIItemEffect Create(GameObject goParent)
	{
		GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(PREFAB_PATH);

		if (null == goPrefab) return null;

		GameObject goEffect = GameObject.Instantiate(goPrefab) as GameObject;
		UIHelper.SetParent(goEffect, goParent);
		return goEffect.GetComponent<UIItemEffect>();
	}
	#endregion

	#region UnityCallBack
	void Update()
	{
		if (!bPlaying)
			return;

		float elapsed = Time.time - fStartTime;
		if (elapsed < 0f)
			return;

		float t = Mathf.Clamp01(elapsed / DURATION);
		transform.position = Evaluate(t);

		// Grows from its start scale to scaleRatio halfway, then shrinks to 1 as it lands.
		// Example: ratio 1.5 gives 1 → 1.5 → 1.
		float scale = (t < 0.5f) ? Mathf.Lerp(startScale, scaleRatio, t * 2f) : Mathf.Lerp(scaleRatio, 1f, (t - 0.5f) * 2f);
		transform.localScale = Vector3.one * scale;

		if (t >= 1f)
		{
			Arrive();
		}
	}
	#endregion

	#region PublicMethod
	/// <summary>
	/// Flies item itemNo to a transform, following it while it moves.
	/// </summary>
	public void Set(Vector3 startPos, Transform target, int itemNo, int? itemCnt, bool useCurve, UnityAction callback = null, ESoundEffect eSound = ESoundEffect.NONE)
	{
		Set(startPos, null != target ? target.position : startPos, itemNo, itemCnt, useCurve, callback, eSound);
		this.target = target;
	}

	/// <summary>
	/// Flies item itemNo (an item, or a currency's number such as 12 for coins) to a fixed position.
	/// itemCnt shows "+N" when above 0.
	/// </summary>
	public void Set(Vector3 startPos, Vector3 endPos, int itemNo, int? itemCnt, bool useCurve, UnityAction callback = null, ESoundEffect eSound = ESoundEffect.NONE)
	{
		Init();

		this.startPos = startPos;
		this.endPos = endPos;
		this.useCurve = useCurve;
		this.callback = callback;
		this.eSound = eSound;

		Sprite sprite = GameHelper.GetItemSprite(itemNo);
		if (null != sprite)
		{
			imgItem.sprite = sprite;
		}

		SetCount(itemCnt);
	}

	/// <summary>
	/// Flies a building's thumbnail to the shop button. From the map (isUI false) it starts at the
	/// size the building had there.
	/// </summary>
	public void SetBuilding(Vector3 startPos, RectTransform target, int buildingNo, int itemCnt, bool isUI, UnityAction callback = null)
	{
		Set(startPos, (Transform)target, buildingNo, itemCnt, true, callback, ESoundEffect.NONE);

		Sprite sprite = GameHelper.GetBuildingThumbnailSprite(buildingNo);
		if (null != sprite)
		{
			imgItem.sprite = sprite;
		}
		startScale = isUI ? 1f : MAP_BUILDING_SCALE;
	}

	/// <summary>
	/// Flies a dragon decoration's thumbnail to the dragon-management button.
	/// </summary>
	public void SetDeco(Vector3 startPos, RectTransform target, int decoNo, int count, UnityAction callback = null)
	{
		Set(startPos, (Transform)target, decoNo, count, true, callback, ESoundEffect.NONE);

		Sprite sprite = GameHelper.GetDecoStandThumbnailSprite(decoNo);
		if (null != sprite)
		{
			imgItem.sprite = sprite;
		}
	}

	/// <summary>
	/// Which side the curve bows out to.
	/// </summary>
	public void SetCurve(bool inverse)
	{
		inverseCurve = inverse;
	}

	public void SetSize(Vector2 size)
	{
		if (!bInitSize)
		{
			defaultSize = rectTransform.sizeDelta;
			bInitSize = true;
		}
		rectTransform.sizeDelta = size;
	}

	/// <summary>
	/// The scale reached halfway through the flight.
	/// </summary>
	public void SetSacleRatio(float ratio)
	{
		scaleRatio = ratio;
	}

	public void SetTrailColor(Color color)
	{
		if (null != imgTrail)
		{
			imgTrail.color = color;
		}
	}

	/// <summary>
	/// Starts the flight. When prev is still waiting or has just left, this one leaves STAGGER
	/// seconds after it.
	/// </summary>
	public void ShowEffect(UIItemEffect prev)
	{
		fStartTime = Time.time;
		if (null != prev && prev != this && prev.IsPlaying)
		{
			fStartTime = Mathf.Max(fStartTime, prev.fStartTime + STAGGER);
		}

		transform.position = startPos;
		transform.localScale = Vector3.one * startScale;
		bPlaying = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Stops and hides the effect without running its callback, and resets its settings.
	/// </summary>
	public void Init()
	{
		bPlaying = false;
		callback = null;
		target = null;
		clear = false;
		useCurve = false;
		inverseCurve = false;
		scaleRatio = 1.5f;
		startScale = 1f;
		eSound = ESoundEffect.NONE;

		if (bInitSize)
		{
			rectTransform.sizeDelta = defaultSize;
		}
		transform.localScale = Vector3.one;

		gameObject.SetActive(false);
	}
	#endregion

	#region PrivateMethod
	private void SetCount(int? itemCnt)
	{
		if (null == txtCount)
			return;

		bool bShow = itemCnt.HasValue && itemCnt.Value > 0;
		UIHelper.SetActive(txtCount, bShow);
		if (bShow)
		{
			txtCount.text = string.Format("+{0}", itemCnt.Value);
		}
	}

	/// <summary>
	/// Point t (0 to 1) of the flight: straight, or a quadratic curve whose middle bows out
	/// sideways by CURVE_RATIO of the distance.
	/// </summary>
	private Vector3 Evaluate(float t)
	{
		Vector3 from = startPos;
		Vector3 to = EndPosition;

		if (!useCurve)
			return Vector3.Lerp(from, to, t);

		Vector3 dir = to - from;
		Vector3 side = new Vector3(-dir.y, dir.x, 0f) * CURVE_RATIO;
		if (inverseCurve) side = -side;
		Vector3 control = (from + to) * 0.5f + side;

		float u = 1f - t;
		return u * u * from + 2f * u * t * control + t * t * to;
	}

	private void Arrive()
	{
		UnityAction landed = callback;

		if (ESoundEffect.NONE != eSound)
		{
			SoundManager.Play(eSound);
		}

		Init();

		if (null != landed)
		{
			landed();
		}
	}
	#endregion
}
