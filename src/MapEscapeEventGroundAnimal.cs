using UnityEngine;

/// <summary>
/// Ground animal with a stage tap event (CfgAnimal.type_pattern 1). It wanders, runs and follows
/// like MapNormalEvenGroundAnimal; a tap makes it flee: it runs three tiles away at three times its
/// base speed for the escape time (m_fEscapeLimitTime), then goes back to wandering. With nowhere
/// to run it only plays its special pose, as the normal animal does.
/// </summary>
public class MapEscapeEventGroundAnimal : MapNormalEvenGroundAnimal
{
	#region Const
	/// <summary> Tiles the animal runs when it flees. </summary>
	private const int ESCAPE_TILE_COUNT = 3;

	/// <summary> Fleeing speed as a multiple of the base speed. </summary>
	private const float ESCAPE_SPEED_RATE = 3f;
	#endregion

	#region MonoBehaviour Method
	public override void OnUpdate()
	{
		base.OnUpdate();

		if (m_eAnimalState != ANIMALSTATE.ANIMAL_MOVE || m_eAnimalMoveState != ANIMALMOVESTATE.ANIMAL_MOVE_ESCAPE)
			return;

		m_fEscapeTime += Time.deltaTime;

		if (m_fEscapeTime > m_fEscapeLimitTime)
		{
			m_fEscapeTime = 0f;

			// The base speed comes back before the next roll, so the escape speed does not carry on.
			Speed = initSpeedRatio;

			m_bDestinationArrivalState = false;

			InitTimeOverData();

			return;
		}

		// Once the last tile is reached the animal idles there until the timer runs out.
		if (!m_bDestinationArrivalState)
		{
			PlayEscape(true);

			ObjectMoveTile();
		}
	}
	#endregion

	#region Public Method
	/// <summary>
	/// A tap that the wandering animal answers (it turns to MOVE_NORMAL in the base) becomes an
	/// escape when a path away can be found. Tapping while fleeing makes it flee again from where
	/// it is.
	/// </summary>
	public override void ShowUI()
	{
		if (TutorialManager.IsPlaying && !isTutorialUnlock)
			return;

		base.ShowUI();

		if (m_eAnimalState != ANIMALSTATE.ANIMAL_MOVE)
			return;

		if (m_eAnimalMoveState != ANIMALMOVESTATE.ANIMAL_MOVE_NORMAL && m_eAnimalMoveState != ANIMALMOVESTATE.ANIMAL_MOVE_ESCAPE)
			return;

		if (GetMovePath(ESCAPE_TILE_COUNT) == false)
		{
			// Nowhere to run: the tap stays the special pose of the base.
			m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_NORMAL;
			return;
		}

		m_fNormalTime = 0f;
		m_fEscapeTime = 0f;

		Speed = initSpeedRatio * ESCAPE_SPEED_RATE;
		m_bDestinationArrivalState = false;

		m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_ESCAPE;

		PlayEscape(true);
	}
	#endregion
}
