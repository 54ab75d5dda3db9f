using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object and UI helpers: null-safe activation, parenting, outline colours, text sizing and
/// counting, and positions between the map camera, the screen and the UI camera. Map positions
/// become UI positions through the screen: map world -> screen by the map camera
/// (MapManager.baseCamera), screen -> UI world by the UI camera (UIManager.UICamera).
/// </summary>
public static class UIHelper
{
	#region Active
	/// <summary>
	/// Shows or hides the component's object; nothing for a null component.
	/// </summary>
	public static void SetActive(this Component component, bool bActive)
	{
		if (component != null)
		{
			component.gameObject.SetActive(bActive);
		}
	}

	/// <summary>
	/// Shows or hides the object; nothing for a null object.
	/// </summary>
	public static void SetActive(GameObject go, bool bActive)
	{
		if (go != null)
		{
			go.SetActive(bActive);
		}
	}

	/// <summary>
	/// Whether the component's own object is switched on (its parents aside); false for null.
	/// </summary>
	public static bool IsActiveSelf(this Component component)
	{
		return component != null && component.gameObject.activeSelf;
	}

	/// <summary>
	/// Whether the object is switched on (its parents aside); false for null.
	/// </summary>
	public static bool IsActiveSelf(GameObject go)
	{
		return go != null && go.activeSelf;
	}

	/// <summary>
	/// Whether the component's object and all its parents are on; false for null.
	/// </summary>
	public static bool IsActiveInHierarchy(Component component)
	{
		return component != null && component.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Whether the object and all its parents are on; false for null.
	/// </summary>
	public static bool IsActiveInHierarchy(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
	#endregion

	#region Hierarchy
	/// <summary>
	/// Puts go under parent, keeping its local position, rotation and scale.
	/// </summary>
	public static void SetParent(GameObject go, GameObject parent)
	{
		SetParent(go, (parent != null) ? parent.transform : null);
	}

	/// <summary>
	/// Puts go under parent, keeping its local position, rotation and scale.
	/// </summary>
	public static void SetParent(GameObject go, Transform parent)
	{
		if (go == null)
		{
			return;
		}
		go.transform.SetParent(parent, false);
	}

	/// <summary>
	/// Puts go under the UI canvas of the given type (UIManager.GetCanvasObject).
	/// </summary>
	public static void SetParentUICanvas(GameObject go, EUICanvasType eCanvasType)
	{
		SetParent(go, SingletoneObject<UIManager>.Instance.GetCanvasObject(eCanvasType));
	}

	/// <summary>
	/// A new empty object named name under parent.
	/// </summary>
	public static GameObject CreateGameObject(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		SetParent(go, parent);
		return go;
	}
	#endregion

	#region Outline
	/// <summary>
	/// Colours the outline (the Shadow/Outline effect) of a text or image from the colour table.
	/// EColorTable.None switches the outline off; any other entry switches it on. Nothing when the
	/// graphic has no outline.
	/// </summary>
	public static void SetOutlineColor(this Graphic graphic, EColorTable eColor)
	{
		if (graphic == null)
		{
			return;
		}

		Shadow outline = graphic.GetComponent<Shadow>();
		if (outline == null)
		{
			return;
		}

		if (eColor == EColorTable.None)
		{
			outline.enabled = false;
			return;
		}

		outline.enabled = true;
		outline.effectColor = CommonHelper.NumberToColor(eColor);
	}
	#endregion

	#region Text
	/// <summary>
	/// Fits the text's width to its content (its preferred width); the height stays.
	/// </summary>
	public static void UIUpdateSizeFromText(Text text)
	{
		if (text == null)
		{
			return;
		}
		text.rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.rectTransform.sizeDelta.y);
	}

	/// <summary>
	/// Counts the number shown in text from nFrom to nTo over fDuration seconds, ending on nTo.
	/// Run it as a coroutine.
	/// </summary>
	public static IEnumerator AutoCountText(Text text, int nFrom, int nTo, float fDuration)
	{
		float fTime = 0f;
		while (fTime < fDuration)
		{
			text.text = Mathf.RoundToInt(Mathf.Lerp(nFrom, nTo, fTime / fDuration)).ToString();
			yield return null;
			fTime += Time.deltaTime;
		}
		text.text = nTo.ToString();
	}
	#endregion

	#region Progress
	/// <summary>
	/// How far the server time (WebManager.ServerTimeForPregress) is from start to end, 0 to 1:
	/// start 400, end 1000 and time 700 give 0.5. 1 once end is reached or when end is not after
	/// start.
	/// </summary>
	public static float GetProgressAmount(double dStartTime, double dEndTime)
	{
		if (dEndTime <= dStartTime)
		{
			return 1f;
		}
		return Mathf.Clamp01((float)((WebManager.ServerTimeForPregress - dStartTime) / (dEndTime - dStartTime)));
	}
	#endregion

	#region Position
	/// <summary>
	/// The camera that draws the UI canvases.
	/// </summary>
	public static Camera UICamera
	{
		get { return SingletoneObject<UIManager>.Instance.UICamera; }
	}

	/// <summary>
	/// The world centre of a map object: the middle of its collider, or its position without one.
	/// </summary>
	public static Vector3 GetCenterPosition(this MapObject mapObject)
	{
		if (mapObject.boxCollider != null)
		{
			return mapObject.boxCollider.bounds.center;
		}
		return mapObject.transform.position;
	}

	/// <summary>
	/// Where a map object shows on the UI, in UI world space: its position, or its centre with
	/// bCenter.
	/// </summary>
	public static Vector3 GetUIPosition(MapObject mapObject, bool bCenter = false)
	{
		Vector3 worldPosition = bCenter ? GetCenterPosition(mapObject) : mapObject.transform.position;
		Vector3 screenPosition = SingletoneObject<MapManager>.Instance.baseCamera.WorldToScreenPoint(worldPosition);
		return ScreenToUIPosition(screenPosition);
	}

	/// <summary>
	/// Where the last touch (the pointer position) is, in UI world space.
	/// </summary>
	public static Vector3 GetTouchMapPosToUIPos()
	{
		return ScreenToUIPosition(Input.mousePosition);
	}

	/// <summary>
	/// Whether the pointer at screen position pos has left the item at target by more than fWidth
	/// sideways or fHeight up or down (screen pixels), i.e. the item is being dragged out rather
	/// than the list scrolled.
	/// </summary>
	public static bool CheckPickItem(float fWidth, float fHeight, Vector3 pos, Transform target)
	{
		if (target == null)
		{
			return false;
		}

		Vector3 targetScreen = UICamera.WorldToScreenPoint(target.position);
		return Mathf.Abs(pos.x - targetScreen.x) > fWidth || Mathf.Abs(pos.y - targetScreen.y) > fHeight;
	}

	/// <summary>
	/// Places go (a popup) just above target, fOffset UI units clear of it, centred on it.
	/// </summary>
	public static void SetNearTargetPosition(GameObject go, GameObject target, float fOffset)
	{
		RectTransform rtPopup = go.transform as RectTransform;
		RectTransform rtTarget = target.transform as RectTransform;
		Transform trParent = rtPopup.parent;

		Vector3 localTarget = (trParent != null) ? trParent.InverseTransformPoint(rtTarget.position) : rtTarget.position;
		float fParentScale = (trParent != null && trParent.lossyScale.y != 0f) ? trParent.lossyScale.y : 1f;
		float fTargetHalf = rtTarget.rect.height * rtTarget.lossyScale.y / fParentScale * 0.5f;
		float fPopupHalf = rtPopup.rect.height * rtPopup.localScale.y * 0.5f;

		rtPopup.localPosition = new Vector3(localTarget.x, localTarget.y + fTargetHalf + fOffset + fPopupHalf, rtPopup.localPosition.z);
	}

	/// <summary>
	/// A screen position as a UI world position on the UI camera, with z 0.
	/// </summary>
	private static Vector3 ScreenToUIPosition(Vector3 screenPosition)
	{
		Vector3 position = UICamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
		position.z = 0f;
		return position;
	}
	#endregion
}
