using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gauge with an optional count text: the user's exp and storage bars, a dragon-hall level bar
/// and an achievement's progress. setValue fills the gauge by how far value is between min and max.
/// </summary>
public class UIProgressbar : MonoBehaviour
{
	#region Component
	[Header("[Gauge]")]
	public Image imgGauge;

	[Header("[Text]")]
	public Text txtValue;
	#endregion

	#region Cache
	private int m_nValue;
	private int m_nMaxValue;
	private int m_nMinValue;
	#endregion

	#region Property
	public int Value		{ get { return m_nValue; } }
	public int MaxValue		{ get { return m_nMaxValue; } }
	public int MinValue		{ get { return m_nMinValue; } }

	/// <summary>
	/// How full the gauge is, 0 to 1. Example: value 30 between min 0 and max 120 gives 0.25. A max
	/// at or below min gives 1 (a full bar, as at the top level).
	/// </summary>
	public float Amount
	{
		get
		{
			if (m_nMaxValue <= m_nMinValue)
				return 1f;
			return Mathf.Clamp01((m_nValue - m_nMinValue) / (float)(m_nMaxValue - m_nMinValue));
		}
	}
	#endregion

	#region PublicMethod
	/// <summary>
	/// Sets the gauge to value out of maxValue, counted from minValue. With bShowText the text shows
	/// "value/max" (e.g. "30/120"); without it the text is hidden.
	/// </summary>
	public void setValue(int value, int maxValue, int minValue = 0, bool bShowText = true)
	{
		m_nValue = value;
		m_nMaxValue = maxValue;
		m_nMinValue = minValue;

		if (null != imgGauge)
		{
			imgGauge.fillAmount = Amount;
		}

		if (null != txtValue)
		{
			UIHelper.SetActive(txtValue, bShowText);
			if (bShowText)
			{
				txtValue.text = string.Format("{0}/{1}", value, maxValue);
			}
		}
	}
	#endregion
}
