using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily attendance: the village's evaluation (a grade in stars from the decorations, see
/// BuildingController.GetAttendanceRewardCash) with the cash it earns today, and the attendance
/// reward of the day (CfgDaily). Closing it in any way takes today's reward once: the cash is
/// added, the server is told (Operation.DailyComplete) and the day is marked taken, so the popup
/// does not open again until the next daily reset.
/// </summary>
[UIAttribute(Type = typeof(UIAttendance), UniqueID = "UIAttendance", PrefabPath = "Depth2/UIAttendance/UIAttendance", IsMovable = true)]
public class UIAttendance : UIBehaviour
{
	#region Component
	[Header("[Evaluation]")]
	public Text			txtGrade;				// evaluation grade
	public Text			txtRewardCash;			// cash earned by the evaluation
	public Image[]		imgStars;				// one star a grade
	public Sprite		sprStarOn;
	public Sprite		sprStarOff;

	[Header("[Attendance]")]
	public Image		imgDayReward;			// today's attendance reward icon
	public Text			txtDayReward;			// today's attendance reward count
	#endregion

	#region Variable
	private DailyInfo	m_DailyInfo = null;
	private int			m_nGrade = 0;
	private int			m_nRewardCash = 0;
	#endregion

	#region Procedure Method
	/// <summary>
	/// Shows today's attendance; null means the user's (UserManager.USER.ResDaily).
	/// </summary>
	public void SetData(DailyInfo dailyInfo = null)
	{
		m_DailyInfo = null != dailyInfo ? dailyInfo : UserManager.USER.ResDaily;

		// Village evaluation
		SingletoneObject<BuildingController>.Instance.GetAttendanceRewardCash(out m_nGrade, out m_nRewardCash);

		CfgDailyRate cfgDailyRate = CfgDailyRate.Get(m_nGrade);
		txtGrade.text = null != cfgDailyRate ? Localize.GetValue(cfgDailyRate.text_id_grade) : string.Empty;
		txtRewardCash.text = m_nRewardCash.ToString();

		// One star a grade, e.g. grade 3 lights the first three.
		for (int i = 0; i < imgStars.Length; i++)
		{
			imgStars[i].sprite = i < m_nGrade ? sprStarOn : sprStarOff;
		}

		// Attendance reward of the day
		CfgDaily cfgDaily = null != m_DailyInfo ? CfgDaily.Get(m_DailyInfo.no, m_DailyInfo.day) : null;
		bool bDayReward = null != cfgDaily && false == string.IsNullOrEmpty(cfgDaily.reward_type) && System.Enum.IsDefined(typeof(ERewardType), cfgDaily.reward_type);
		UIHelper.SetActive(imgDayReward, bDayReward);
		UIHelper.SetActive(txtDayReward, bDayReward);
		if (bDayReward)
		{
			imgDayReward.sprite = GameHelper.CehckRewardTypeIcon(cfgDaily.reward_type, cfgDaily.reward_no);
			txtDayReward.text = cfgDaily.reward_cnt.ToString();
		}
	}

	/// <summary>
	/// Takes today's reward, once: stat turns 1 before the popup closes, so closing screens no
	/// longer reopen it.
	/// </summary>
	private void TakeReward()
	{
		if (null == m_DailyInfo || 0 != m_DailyInfo.stat)
			return;

		m_DailyInfo.stat = 1;

		if (m_nRewardCash > 0)
		{
			SingletoneObject<UserManager>.Instance.IncreaseCash(m_nRewardCash, txtRewardCash.transform.position);
		}

		Operation.DailyComplete(m_nGrade, m_nRewardCash);
	}
	#endregion

	#region Button
	public override void OnButtonOK()
	{
		TakeReward();
		Hide();
	}

	public override void OnButtonClose()
	{
		OnButtonOK();
	}

	public override void OnButtonEscape()
	{
		OnButtonOK();
	}
	#endregion
}
