using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a UI canvas and keeps its sub-panels (full-screen backgrounds and dims, such as the login
/// screen's alpha panel) covering the canvas's whole area, whatever the device's aspect ratio. The
/// area is the screen in canvas units: Screen size divided by the canvas's scale factor. Panels are
/// fitted when added and again whenever the screen size changes.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class SetCanvasBounds : MonoBehaviour
{
	#region Cache
	private Canvas m_canvas;
	private readonly List<RectTransform> m_ltSubPanel = new List<RectTransform>();
	private int m_nScreenWidth;
	private int m_nScreenHeight;
	#endregion

	#region Property
	/// <summary>
	/// The canvas's area in canvas units. Example: a 1280x720 screen at scale factor 0.5 gives
	/// 2560x1440.
	/// </summary>
	public Vector2 CanvasSize
	{
		get
		{
			if (null == m_canvas) m_canvas = GetComponent<Canvas>();
			float scale = (null != m_canvas && m_canvas.scaleFactor > 0f) ? m_canvas.scaleFactor : 1f;
			return new Vector2(Screen.width / scale, Screen.height / scale);
		}
	}
	#endregion

	#region UnityCallBack
	void LateUpdate()
	{
		if (m_nScreenWidth == Screen.width && m_nScreenHeight == Screen.height)
			return;

		Refresh();
	}
	#endregion

	#region PublicMethod
	/// <summary>
	/// Adds a panel to keep over the whole canvas and fits it at once. A panel already added is
	/// only fitted again; destroyed panels are dropped.
	/// </summary>
	public void AddSubPanel(RectTransform rtPanel)
	{
		if (null == rtPanel)
			return;

		m_ltSubPanel.RemoveAll(item => item == null);
		if (!m_ltSubPanel.Contains(rtPanel))
			m_ltSubPanel.Add(rtPanel);

		Fit(rtPanel);
	}

	/// <summary>
	/// Fits every sub-panel to the canvas again.
	/// </summary>
	public void Refresh()
	{
		m_nScreenWidth = Screen.width;
		m_nScreenHeight = Screen.height;

		m_ltSubPanel.RemoveAll(item => item == null);
		for (int i = 0; i < m_ltSubPanel.Count; i++)
		{
			Fit(m_ltSubPanel[i]);
		}
	}
	#endregion

	#region PrivateMethod
	/// <summary>
	/// Centres the panel on the canvas and gives it the canvas's size.
	/// </summary>
	private void Fit(RectTransform rtPanel)
	{
		rtPanel.anchorMin = new Vector2(0.5f, 0.5f);
		rtPanel.anchorMax = new Vector2(0.5f, 0.5f);
		rtPanel.pivot = new Vector2(0.5f, 0.5f);
		rtPanel.sizeDelta = CanvasSize;
		rtPanel.position = transform.position;
	}
	#endregion
}
