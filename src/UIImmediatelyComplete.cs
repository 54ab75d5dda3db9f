using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Finish-now popup for something waiting until an end time: it counts the time left down and
/// shows the cash price of finishing now (GameHelper.CashPerSecond), which falls as time passes.
/// The button pays the price shown and runs the caller's completion; without enough cash the cash
/// shortage opens instead. When the time runs out by itself the popup closes.
/// </summary>
[UIAttribute(Type = typeof(UIImmediatelyComplete), UniqueID = "UIImmediatelyComplete", PrefabPath = "Depth3/UIImmediatelyComplete", IsMovable = true)]
public class UIImmediatelyComplete : UIBehaviour
{
	#region Component
	public Text			txtTime;			// time left
	public Text			txtPrice;			// price of finishing now
	#endregion

	#region Variable
	private int				m_nEndTime = 0;
	private int				m_nPrice = 0;
	private UIEventDelegate	m_OnCompleteEvent = null;
	#endregion

	#region Static Method
	/// <summary>
	/// endTime is the server time the wait ends; onComplete finishes it once paid.
	/// </summary>
	public static UIImmediatelyComplete Show(int endTime, UIEventDelegate onComplete)
	{
		UIImmediatelyComplete ui = SingletoneObject<UIManager>.Instance.Show<UIImmediatelyComplete>();

		if (null != ui)
		{
			ui.SetData(endTime, onComplete);
		}

		return ui;
	}
	#endregion

	#region Procedure Method
	public override void Init()
	{
		base.Init();

		m_nEndTime = 0;
		m_nPrice = 0;
		m_OnCompleteEvent = null;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		StopAllCoroutines();
	}

	public void SetData(int endTime, UIEventDelegate onComplete)
	{
		m_nEndTime = endTime;
		m_OnCompleteEvent = onComplete;

		Refresh();

		StopAllCoroutines();
		StartCoroutine(TimeCheck());
	}

	/// <summary>
	/// Shows the time left and its price.
	/// </summary>
	private void Refresh()
	{
		int nRemainTime = GameHelper.GetRemainTime(m_nEndTime);
		m_nPrice = GameHelper.CashPerSecond(nRemainTime);

		txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", nRemainTime);
		txtPrice.text = m_nPrice.ToString();
	}

	private IEnumerator TimeCheck()
	{
		while (m_nEndTime > WebManager.ServerTime)
		{
			Refresh();
			yield return null;
		}

		// Finished by itself: nothing left to buy.
		m_OnCompleteEvent = null;
		Close();
	}

	private void Close()
	{
		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}
	}
	#endregion

	#region Button
	/// <summary>
	/// Pays the price shown and runs the completion once, then closes. Without enough cash the cash
	/// shortage opens and this popup closes.
	/// </summary>
	public override void OnButtonOK()
	{
		UIEventDelegate onComplete = m_OnCompleteEvent;
		m_OnCompleteEvent = null;

		if (null != onComplete && m_nPrice > 0)
		{
			if (SingletoneObject<UserManager>.Instance.DecreaseCash(m_nPrice))
			{
				onComplete();
			}
			else
			{
				SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(m_nPrice));
			}
		}

		Close();
	}
	#endregion
}
