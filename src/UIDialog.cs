using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The speech box of the tutorials and of the dragon and merchant episodes: a speaker portrait on
/// the left or right, the line, an optional background and a pointing cursor.
/// Tutorial: TutorialManager shows it, calls StartTutorial, then StartSequence at every step it
/// stays on, and EndTutorial at the end. The step's line comes from the tutorial dialog tables; a
/// talk step moves on (TutorialManager.EndSequence) when the box is tapped; an action step waits
/// for the game to move on; a held step (blockNextSequence) moves on after its effect time.
/// Episode: ShowEpisode plays an episode's lines one a tap and, after the last one, closes and runs
/// the given callback.
/// </summary>
[UIAttribute(Type = typeof(UIDialog), UniqueID = "UIDialog", PrefabPath = "Depth3/UIDialog/UIDialog", CanvasType = EUICanvasType.MIDDLE, UseDim = false, IsExternalTouch = true, HideUIMain = false)]
public class UIDialog : UIBehaviour
{
	#region Const
	/// <summary>
	/// A dialog row's type: a talk line moves on by a tap on the box; any other type is a step the
	/// player does on the map or a screen, and the game moves on.
	/// </summary>
	public const int TYPE_TALK = 0;

	/// <summary>
	/// A dialog row's direction: the speaker stands on the right; any other value on the left.
	/// </summary>
	public const int DIRECTION_RIGHT = 1;

	private const string PATH_BACKGROUND = "Base/Dialog/Bg/{0}";
	#endregion

	#region Enum
	private enum EDialogMode
	{
		NONE,
		TUTORIAL,
		EPISODE,
	}
	#endregion

	#region Component
	[Header("[Dialog]")]
	public GameObject	goDialog;			// the speech box
	public Text			txtDialog;			// the line
	public GameObject	goNext;				// "next" mark, while a tap moves on

	[Header("[Speaker]")]
	public Image		imgSpeakerLeft;
	public Image		imgSpeakerRight;

	[Header("[Background]")]
	public Image		imgBackground;

	[Header("[Cursor]")]
	public GameObject	goCursor;			// pointing finger

	[Header("[Episode]")]
	public GameObject	goButtonSkip;
	#endregion

	#region Variable
	/// <summary>
	/// TutorialManager sets it at the main tutorial's step 20 and clears it at step 22: a held step
	/// doesn't move on by a tap; it moves on by itself once its row's effect time has run.
	/// </summary>
	[HideInInspector]
	public bool blockNextSequence = false;

	private EDialogMode				m_eMode = EDialogMode.NONE;

	/// <summary>
	/// The tutorial step shown, or null.
	/// </summary>
	private CfgTutorialDialog		m_CfgTutorialDialog = null;

	private List<CfgEpisodeDialog>	m_ltEpisodeDialog = null;
	private int						m_nEpisodeIndex = 0;
	private UIEventDelegate			m_OnEpisodeEndEvent = null;
	#endregion

	#region Property
	/// <summary>
	/// True while the shown line moves on by a tap.
	/// </summary>
	public bool IsTapToNext
	{
		get
		{
			switch (m_eMode)
			{
				case EDialogMode.TUTORIAL:
					return null != m_CfgTutorialDialog && m_CfgTutorialDialog.type == TYPE_TALK && false == blockNextSequence;
				case EDialogMode.EPISODE:
					return true;
			}
			return false;
		}
	}
	#endregion

	#region Static Method
	/// <summary>
	/// Plays the lines of an episode (CfgEpisodeDialog) and runs endEvent after the last one, or at
	/// once when the episode has no lines.
	/// </summary>
	public static UIDialog ShowEpisode(int episodeNo, UIEventDelegate endEvent = null)
	{
		UIDialog ui = SingletoneObject<UIManager>.Instance.Show<UIDialog>();

		if (null == ui)
		{
			if (null != endEvent)
				endEvent();
			return null;
		}

		ui.SetEpisode(episodeNo, endEvent);
		return ui;
	}
	#endregion

	#region UIBehaviour
	/// <summary>
	/// The box opens and closes at once, without the popup animation, so a closed one is back in
	/// the pool before the next tutorial or episode shows it again.
	/// </summary>
	public override void Init()
	{
		base.Init();

		UseDefaultAnimation = false;
		Clear();
	}

	/// <summary>
	/// The back key skips an episode; a tutorial can't be left.
	/// </summary>
	public override void OnButtonEscape()
	{
		if (m_eMode == EDialogMode.EPISODE)
		{
			OnButtonSkip();
		}
	}
	#endregion

	#region Tutorial
	/// <summary>
	/// The tutorial begins: the box is (again) open and nothing holds the steps.
	/// </summary>
	public void StartTutorial()
	{
		// A screen cleanup (UIManager.HideAll) may have closed the box after TutorialManager
		// showed it.
		if (false == SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			SingletoneObject<UIManager>.Instance.Show<UIDialog>();
			gameObject.SetActive(true);
		}

		Clear();
		m_eMode = EDialogMode.TUTORIAL;
	}

	/// <summary>
	/// Shows the tutorial's current step (TutorialManager.cfgTutorialDialog).
	/// </summary>
	public void StartSequence()
	{
		if (m_eMode != EDialogMode.TUTORIAL)
		{
			StartTutorial();
		}

		m_CfgTutorialDialog = SingletoneObject<TutorialManager>.Instance.cfgTutorialDialog;
		if (null == m_CfgTutorialDialog)
		{
			SetLine(null, 0, 0, null, null);
			return;
		}

		SetLine(GetTutorialText(m_CfgTutorialDialog.tutorial_no, m_CfgTutorialDialog.sequence),
				m_CfgTutorialDialog.speaker_no,
				m_CfgTutorialDialog.direction,
				m_CfgTutorialDialog.bg_id,
				m_CfgTutorialDialog.sound_id);

		SetCursor(m_CfgTutorialDialog.cursor_id, m_CfgTutorialDialog.cursor_pos_x, m_CfgTutorialDialog.cursor_pos_y);

		if (blockNextSequence)
		{
			Invoke("EndHeldSequence", m_CfgTutorialDialog.effect_time);
		}
	}

	/// <summary>
	/// A held step's effect time has run: the step moves on, unless another one is shown by now.
	/// </summary>
	private void EndHeldSequence()
	{
		if (null != m_CfgTutorialDialog && m_CfgTutorialDialog == SingletoneObject<TutorialManager>.Instance.cfgTutorialDialog)
		{
			SingletoneObject<TutorialManager>.Instance.EndSequence();
		}
	}

	/// <summary>
	/// The tutorial is over: the box closes.
	/// </summary>
	public void EndTutorial()
	{
		if (m_eMode != EDialogMode.TUTORIAL)
			return;

		Clear();
		Close();
	}

	/// <summary>
	/// The line of a tutorial step (LangTutorialDialog), or null when the step has none.
	/// </summary>
	private static string GetTutorialText(int tutorialNo, int sequence)
	{
		Dictionary<CKey, LangTutorialDialog> dtLang = DataManager.GetCfgDictionary<LangTutorialDialog>(false);
		LangTutorialDialog lang;
		if (null == dtLang || false == dtLang.TryGetValue(new CKey(tutorialNo, sequence), out lang))
			return null;

		return lang.VALUE;
	}
	#endregion

	#region Episode
	public void SetEpisode(int episodeNo, UIEventDelegate endEvent)
	{
		Clear();
		m_eMode = EDialogMode.EPISODE;
		m_OnEpisodeEndEvent = endEvent;
		m_ltEpisodeDialog = CfgEpisodeDialog.GetEpisodeDialogs(episodeNo);
		m_nEpisodeIndex = 0;

		UIHelper.SetActive(goButtonSkip, true);

		ShowEpisodeLine();
	}

	/// <summary>
	/// Shows the line at m_nEpisodeIndex, or ends the episode past the last one.
	/// </summary>
	private void ShowEpisodeLine()
	{
		if (null == m_ltEpisodeDialog || m_nEpisodeIndex >= m_ltEpisodeDialog.Count)
		{
			EndEpisode();
			return;
		}

		CfgEpisodeDialog cfg = m_ltEpisodeDialog[m_nEpisodeIndex];
		SetLine(GetEpisodeText(cfg.episode_no, cfg.sequence), cfg.speaker_no, cfg.direction, cfg.bg_id, cfg.sound_id);
	}

	/// <summary>
	/// Closes the box, then runs the episode's end callback once (it may show another episode).
	/// </summary>
	private void EndEpisode()
	{
		UIEventDelegate endEvent = m_OnEpisodeEndEvent;
		Clear();
		Close();

		if (null != endEvent)
			endEvent();
	}

	/// <summary>
	/// The line of an episode step (LangEpisodeDialog), or null when the step has none.
	/// </summary>
	private static string GetEpisodeText(int episodeNo, int sequence)
	{
		Dictionary<CKey, LangEpisodeDialog> dtLang = DataManager.GetCfgDictionary<LangEpisodeDialog>(false);
		LangEpisodeDialog lang;
		if (null == dtLang || false == dtLang.TryGetValue(new CKey(episodeNo, sequence), out lang))
			return null;

		return lang.VALUE;
	}
	#endregion

	#region Button
	/// <summary>
	/// A tap on the box: the next episode line, or the next tutorial step on a talk step that
	/// nothing holds.
	/// </summary>
	public void OnButtonNext()
	{
		switch (m_eMode)
		{
			case EDialogMode.TUTORIAL:
				if (IsTapToNext)
				{
					SingletoneObject<TutorialManager>.Instance.EndSequence();
				}
				break;

			case EDialogMode.EPISODE:
				++m_nEpisodeIndex;
				ShowEpisodeLine();
				break;
		}
	}

	/// <summary>
	/// Skips the rest of an episode; its end callback still runs.
	/// </summary>
	public void OnButtonSkip()
	{
		if (m_eMode != EDialogMode.EPISODE)
			return;

		EndEpisode();
	}

	public override void OnButtonOK()
	{
		OnButtonNext();
	}
	#endregion

	#region Internal Method
	private void Clear()
	{
		m_eMode = EDialogMode.NONE;
		m_CfgTutorialDialog = null;
		m_ltEpisodeDialog = null;
		m_nEpisodeIndex = 0;
		m_OnEpisodeEndEvent = null;
		blockNextSequence = false;
		CancelInvoke();

		UIHelper.SetActive(goButtonSkip, false);
		SetCursor(null, 0f, 0f);
	}

	private void Close()
	{
		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts a line in the box: no text hides the box (the speaker with it); the speaker stands on
	/// the side the row names; a background and a sound play when the row names one.
	/// </summary>
	private void SetLine(string text, int speakerNo, int direction, string bgID, string soundID)
	{
		bool bText = false == string.IsNullOrEmpty(text);

		UIHelper.SetActive(goDialog, bText);
		txtDialog.text = bText ? text.Replace("\\n", "\n") : string.Empty;

		bool bSpeaker = bText && speakerNo > 0;
		Image imgSpeaker = direction == DIRECTION_RIGHT ? imgSpeakerRight : imgSpeakerLeft;
		Image imgOther = direction == DIRECTION_RIGHT ? imgSpeakerLeft : imgSpeakerRight;
		UIHelper.SetActive(imgOther, false);
		UIHelper.SetActive(imgSpeaker, bSpeaker);
		if (bSpeaker)
		{
			imgSpeaker.sprite = GameHelper.GetDialogSpeakerSprite(speakerNo);
		}

		bool bBackground = false == string.IsNullOrEmpty(bgID);
		UIHelper.SetActive(imgBackground, bBackground);
		if (bBackground)
		{
			imgBackground.sprite = SingletoneObject<ResourceManager>.Instance.Load<Sprite>(string.Format(PATH_BACKGROUND, bgID));
		}

		if (false == string.IsNullOrEmpty(soundID))
		{
			SoundManager.Play(soundID);
		}

		UIHelper.SetActive(goNext, IsTapToNext);
	}

	/// <summary>
	/// Shows the pointing cursor at (x, y) in the box's space when the row names one.
	/// </summary>
	private void SetCursor(string cursorID, float x, float y)
	{
		bool bCursor = false == string.IsNullOrEmpty(cursorID);
		UIHelper.SetActive(goCursor, bCursor);
		if (bCursor)
		{
			goCursor.transform.localPosition = new Vector3(x, y, 0f);
		}
	}
	#endregion
}
