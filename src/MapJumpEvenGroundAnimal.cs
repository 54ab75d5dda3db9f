using UnityEngine;

/// <summary>
/// Ground animal with a natural tap event (CfgAnimal.type_pattern 2). It wanders, runs and follows
/// like MapNormalEvenGroundAnimal; a tap makes it jump in place once instead of playing its special
/// pose, and it goes back to wandering when the jump time (m_fJumpLimitTime) is over.
/// </summary>
public class MapJumpEvenGroundAnimal : MapNormalEvenGroundAnimal
{
	#region MonoBehaviour Method
	public override void OnUpdate()
	{
		base.OnUpdate();

		if (m_eAnimalState != ANIMALSTATE.ANIMAL_MOVE || m_eAnimalMoveState != ANIMALMOVESTATE.ANIMAL_MOVE_JUMP)
			return;

		// The jump clip was started once by the tap; the animal stays put until the timer runs out
		// and a new state is rolled.
		m_fJumpTime += Time.deltaTime;

		if (m_fJumpTime > m_fJumpLimitTime)
		{
			m_fJumpTime = 0f;

			InitTimeOverData();
		}
	}
	#endregion

	#region Public Method
	/// <summary>
	/// A tap that the wandering animal answers (it turns to MOVE_NORMAL in the base) becomes a jump.
	/// Tapping during a jump starts the jump again.
	/// </summary>
	public override void ShowUI()
	{
		if (TutorialManager.IsPlaying && !isTutorialUnlock)
			return;

		base.ShowUI();

		if (m_eAnimalState != ANIMALSTATE.ANIMAL_MOVE)
			return;

		if (m_eAnimalMoveState != ANIMALMOVESTATE.ANIMAL_MOVE_NORMAL && m_eAnimalMoveState != ANIMALMOVESTATE.ANIMAL_MOVE_JUMP)
			return;

		m_fNormalTime = 0f;
		m_fJumpTime = 0f;

		m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_JUMP;

		PlayJump(false);
	}
	#endregion
}
