using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recycling list over the ScrollRect on the same object. It keeps every row (an ElementInfo, or any
/// row object of the screen's own, such as UIDragonManagement.SkinInfo) but
/// makes elements from itemPreset only for the rows in view: an element scrolled out is handed
/// the next row that comes in, and each element is told its row through
/// IReuseableScrollerElement.OnSetting when it is shown for it. Rows run down the content (or
/// across it when the ScrollRect scrolls only horizontally), lineCount rows side by side.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ReuseableScroller : MonoBehaviour
{
	#region Variable
	/// <summary>
	/// Prefab every element is made from. Its root carries the IReuseableScrollerElement. Set in
	/// the list's prefab, or loaded and set by the screen when the prefab leaves it empty.
	/// </summary>
	public GameObject itemPreset;

	/// <summary>
	/// Rows placed side by side across the scroll direction; above 1 the list is a grid.
	/// </summary>
	public int lineCount = 1;

	/// <summary>
	/// Size of one element. When either side is zero, the preset's own size is used.
	/// </summary>
	public Vector2 cellSize = Vector2.zero;

	public Vector2 spacing = Vector2.zero;

	/// <summary>
	/// Seconds that FocusIndexAnimation takes to bring a row to the start.
	/// </summary>
	public float focusDuration = 0.2f;

	private ScrollRect m_ScrollRect = null;

	private readonly List<object> m_ltInfo = new List<object>();

	/// <summary>
	/// Every element made so far, shown or waiting for a row.
	/// </summary>
	private readonly List<GameObject> m_ltElement = new List<GameObject>();

	/// <summary>
	/// Row number to the element showing it.
	/// </summary>
	private readonly Dictionary<int, GameObject> m_dtShown = new Dictionary<int, GameObject>();

	private IEnumerator m_ieFocus = null;
	#endregion

	#region Properties
	public int Count
	{
		get { return m_ltInfo.Count; }
	}

	public object this[int index]
	{
		get { return m_ltInfo[index]; }
	}

	/// <summary>
	/// The ScrollRect on this object. The first read hooks the scroll event, so the view follows
	/// the user's drags even when rows were added before Awake ran.
	/// </summary>
	private ScrollRect scrollRect
	{
		get
		{
			if (null == m_ScrollRect)
			{
				HookScrollRect();
			}
			return m_ScrollRect;
		}
	}

	/// <summary>
	/// Where the elements live: the ScrollRect's content, or this object without one.
	/// </summary>
	private RectTransform Content
	{
		get
		{
			if (null != scrollRect && null != scrollRect.content)
			{
				return scrollRect.content;
			}
			return (RectTransform)transform;
		}
	}

	private RectTransform Viewport
	{
		get
		{
			if (null != scrollRect && null != scrollRect.viewport)
			{
				return scrollRect.viewport;
			}
			return (RectTransform)transform;
		}
	}

	/// <summary>
	/// Rows run across only when the ScrollRect scrolls horizontally and not vertically.
	/// </summary>
	private bool IsHorizontal
	{
		get { return null != scrollRect && scrollRect.horizontal && !scrollRect.vertical; }
	}

	private int LineCount
	{
		get { return lineCount < 1 ? 1 : lineCount; }
	}

	private Vector2 CellSize
	{
		get
		{
			if (cellSize.x > 0f && cellSize.y > 0f)
			{
				return cellSize;
			}
			if (null == itemPreset)
			{
				return Vector2.zero;
			}
			RectTransform rtPreset = itemPreset.transform as RectTransform;
			return (null == rtPreset) ? Vector2.zero : rtPreset.rect.size;
		}
	}

	/// <summary>
	/// Distance from one line of rows to the next along the scroll direction.
	/// </summary>
	private float LineStep
	{
		get { return IsHorizontal ? CellSize.x + spacing.x : CellSize.y + spacing.y; }
	}

	private int Lines
	{
		get { return (m_ltInfo.Count + LineCount - 1) / LineCount; }
	}

	private float ContentLength
	{
		get
		{
			if (Lines == 0) return 0f;
			return Lines * LineStep - (IsHorizontal ? spacing.x : spacing.y);
		}
	}

	private float ViewLength
	{
		get { return IsHorizontal ? Viewport.rect.width : Viewport.rect.height; }
	}

	/// <summary>
	/// How far the content is scrolled from its start, along the scroll direction.
	/// </summary>
	private float ScrollOffset
	{
		get { return IsHorizontal ? -Content.anchoredPosition.x : Content.anchoredPosition.y; }
		set
		{
			Vector2 position = Content.anchoredPosition;
			if (IsHorizontal) position.x = -value;
			else position.y = value;
			Content.anchoredPosition = position;
		}
	}
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		if (null == m_ScrollRect)
		{
			HookScrollRect();
		}
	}

	private void OnDisable()
	{
		// A focus animation can't go on while inactive; the content stays where it got to.
		m_ieFocus = null;
	}
	#endregion

	#region Rows
	/// <summary>
	/// Appends a row; null is kept as a row too and its element gets OnSetting(null).
	/// </summary>
	public void Add(object info)
	{
		m_ltInfo.Add(info);
		OnUpdateScroll();
	}

	/// <summary>
	/// Appends a row, giving an ElementInfo the number index first.
	/// </summary>
	public void Add(int index, object info)
	{
		ElementInfo elementInfo = info as ElementInfo;
		if (null != elementInfo)
		{
			elementInfo.index = index;
		}
		Add(info);
	}

	/// <summary>
	/// Removes the row that is this very object. Anything that is not one of the rows is ignored.
	/// </summary>
	public bool Remove(object info)
	{
		if (null == info)
		{
			return false;
		}

		int index = m_ltInfo.IndexOf(info);
		if (index < 0)
		{
			return false;
		}

		RemoveAt(index);
		return true;
	}

	/// <summary>
	/// Removes the row at index. The rows after it move up, so every element is told its row again.
	/// </summary>
	public void RemoveAt(int index)
	{
		m_ltInfo.RemoveAt(index);
		ReleaseAll();
		OnUpdateScroll();
	}

	/// <summary>
	/// Drops every row; the elements are kept, hidden, for the next rows.
	/// </summary>
	public void Clear()
	{
		m_ltInfo.Clear();
		ReleaseAll();
		OnUpdateScroll();
	}

	public int IndexOf(object info)
	{
		return m_ltInfo.IndexOf(info);
	}
	#endregion

	#region View
	/// <summary>
	/// Sizes the content for the rows and shows the rows now in view, giving each newly shown row
	/// an element. The scroll event calls it on every drag.
	/// </summary>
	public void OnUpdateScroll()
	{
		ResizeContent();

		int first, last;
		GetVisibleRange(out first, out last);

		// Elements whose row left the view (or the list) wait for the next row.
		List<int> ltRelease = new List<int>();
		foreach (KeyValuePair<int, GameObject> item in m_dtShown)
		{
			if (item.Key < first || item.Key > last)
			{
				ltRelease.Add(item.Key);
			}
		}
		for (int i = 0; i < ltRelease.Count; i++)
		{
			Release(ltRelease[i]);
		}

		for (int row = first; row <= last; row++)
		{
			if (m_dtShown.ContainsKey(row))
			{
				continue;
			}

			GameObject goElement = TakeElement();
			if (null == goElement)
			{
				return;
			}

			m_dtShown.Add(row, goElement);
			PlaceElement(goElement, row);
			goElement.SetActive(true);
			Bind(goElement, row);
		}
	}

	/// <summary>
	/// Tells every shown element its row again (after the rows' data changed).
	/// </summary>
	public void RefreshAll()
	{
		OnUpdateScroll();
		foreach (KeyValuePair<int, GameObject> item in m_dtShown)
		{
			PlaceElement(item.Value, item.Key);
			Bind(item.Value, item.Key);
		}
	}

	/// <summary>
	/// Tells the element showing row index its row again; nothing when the row is out of view.
	/// </summary>
	public void RefreshIndex(int index)
	{
		GameObject goElement;
		if (m_dtShown.TryGetValue(index, out goElement))
		{
			Bind(goElement, index);
		}
	}

	public void RefreshObject(object info)
	{
		RefreshIndex(m_ltInfo.IndexOf(info));
	}

	/// <summary>
	/// The element showing row index, as T; null when the row is out of view.
	/// </summary>
	public T GetObject<T>(int index) where T : Component
	{
		GameObject goElement;
		if (m_dtShown.TryGetValue(index, out goElement))
		{
			return goElement.GetComponent<T>();
		}
		return null;
	}

	/// <summary>
	/// Scrolls at once so the line of row index starts the view, as far as the content allows.
	/// </summary>
	public void FocusIndex(int index)
	{
		m_ieFocus = null;
		ResizeContent();
		ScrollOffset = GetFocusOffset(index);
		OnUpdateScroll();
	}

	/// <summary>
	/// Scrolls to row index over focusDuration seconds.
	/// </summary>
	public void FocusIndexAnimation(int index)
	{
		if (!gameObject.activeInHierarchy || focusDuration <= 0f)
		{
			FocusIndex(index);
			return;
		}

		ResizeContent();
		m_ieFocus = _FocusAnimation(ScrollOffset, GetFocusOffset(index));
		StartCoroutine(m_ieFocus);
	}

	/// <summary>
	/// Brings row index to the start (the upper or left edge) when any part of it is out of view;
	/// a row already wholly in view stays where it is. A negative index is ignored.
	/// </summary>
	public void IndexCheckInUpperLeftAera(int index)
	{
		if (index < 0 || index >= m_ltInfo.Count)
		{
			return;
		}

		float step = LineStep;
		float start = (index / LineCount) * step;
		float end = start + (IsHorizontal ? CellSize.x : CellSize.y);
		if (start < ScrollOffset || end > ScrollOffset + ViewLength)
		{
			FocusIndex(index);
		}
	}
	#endregion

	#region Internal
	private void HookScrollRect()
	{
		m_ScrollRect = GetComponent<ScrollRect>();
		if (null != m_ScrollRect)
		{
			m_ScrollRect.onValueChanged.AddListener(OnScrollValueChanged);
		}
	}

	private void OnScrollValueChanged(Vector2 normalizedPosition)
	{
		OnUpdateScroll();
	}

	private IEnumerator _FocusAnimation(float from, float to)
	{
		IEnumerator ieSelf = m_ieFocus;
		float time = 0f;
		while (time < focusDuration)
		{
			// A newer focus replaces this one.
			if (m_ieFocus != ieSelf)
			{
				yield break;
			}

			time += Time.deltaTime;
			ScrollOffset = Mathf.Lerp(from, to, time / focusDuration);
			OnUpdateScroll();
			yield return null;
		}

		if (m_ieFocus == ieSelf)
		{
			ScrollOffset = to;
			OnUpdateScroll();
			m_ieFocus = null;
		}
	}

	/// <summary>
	/// Offset that starts the view at the line of row index, kept between the content's ends.
	/// </summary>
	private float GetFocusOffset(int index)
	{
		if (m_ltInfo.Count == 0 || LineStep <= 0f)
		{
			return 0f;
		}

		index = Mathf.Clamp(index, 0, m_ltInfo.Count - 1);
		float maxOffset = Mathf.Max(0f, ContentLength - ViewLength);
		return Mathf.Clamp((index / LineCount) * LineStep, 0f, maxOffset);
	}

	/// <summary>
	/// First and last row in view. Without a known element or view size every row counts as in view.
	/// </summary>
	private void GetVisibleRange(out int first, out int last)
	{
		int count = m_ltInfo.Count;
		float step = LineStep;
		float viewLength = ViewLength;
		if (step <= 0f || viewLength <= 0f)
		{
			first = 0;
			last = count - 1;
			return;
		}

		float offset = ScrollOffset;
		int firstLine = Mathf.Max(0, Mathf.FloorToInt(offset / step));
		int lastLine = Mathf.CeilToInt((offset + viewLength) / step);
		first = firstLine * LineCount;
		last = Mathf.Min(count - 1, (lastLine + 1) * LineCount - 1);
	}

	/// <summary>
	/// Pins the content's start (top, or left) to the view's start and sizes it for all the rows,
	/// so the ScrollRect scrolls over exactly the rows. The other axis is left as the prefab set it.
	/// </summary>
	private void ResizeContent()
	{
		RectTransform content = Content;
		if (content == (RectTransform)transform)
		{
			return;
		}

		Vector2 size = content.sizeDelta;
		if (IsHorizontal)
		{
			content.anchorMin = new Vector2(0f, content.anchorMin.y);
			content.anchorMax = new Vector2(0f, content.anchorMax.y);
			content.pivot = new Vector2(0f, content.pivot.y);
			size.x = ContentLength;
		}
		else
		{
			content.anchorMin = new Vector2(content.anchorMin.x, 1f);
			content.anchorMax = new Vector2(content.anchorMax.x, 1f);
			content.pivot = new Vector2(content.pivot.x, 1f);
			size.y = ContentLength;
		}
		content.sizeDelta = size;
	}

	/// <summary>
	/// Puts an element at its row's cell, measured from the content's upper-left corner.
	/// </summary>
	private void PlaceElement(GameObject goElement, int row)
	{
		RectTransform rtElement = goElement.transform as RectTransform;
		if (null == rtElement)
		{
			return;
		}

		int line = row / LineCount;
		int column = row % LineCount;
		Vector2 cell = CellSize;

		rtElement.anchorMin = new Vector2(0f, 1f);
		rtElement.anchorMax = new Vector2(0f, 1f);
		rtElement.pivot = new Vector2(0f, 1f);
		if (IsHorizontal)
		{
			rtElement.anchoredPosition = new Vector2(line * LineStep, -column * (cell.y + spacing.y));
		}
		else
		{
			rtElement.anchoredPosition = new Vector2(column * (cell.x + spacing.x), -line * LineStep);
		}
	}

	private void Bind(GameObject goElement, int row)
	{
		IReuseableScrollerElement element = goElement.GetComponent<IReuseableScrollerElement>();
		if (null != element)
		{
			element.OnSetting(m_ltInfo[row]);
		}
	}

	/// <summary>
	/// An element waiting for a row, or a new one made from itemPreset; null without a preset.
	/// </summary>
	private GameObject TakeElement()
	{
		for (int i = 0; i < m_ltElement.Count; i++)
		{
			if (null != m_ltElement[i] && !m_dtShown.ContainsValue(m_ltElement[i]))
			{
				return m_ltElement[i];
			}
		}

		if (null == itemPreset)
		{
			return null;
		}

		GameObject goElement = Instantiate(itemPreset);
		goElement.transform.SetParent(Content, false);
		m_ltElement.Add(goElement);
		return goElement;
	}

	private void Release(int row)
	{
		GameObject goElement = m_dtShown[row];
		m_dtShown.Remove(row);
		if (null != goElement)
		{
			goElement.SetActive(false);
		}
	}

	private void ReleaseAll()
	{
		List<int> ltRow = new List<int>(m_dtShown.Keys);
		for (int i = 0; i < ltRow.Count; i++)
		{
			Release(ltRow[i]);
		}
	}
	#endregion
}
