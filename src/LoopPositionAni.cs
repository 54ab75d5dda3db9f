using UnityEngine;

public class LoopPositionAni : MonoBehaviour
{
	public Transform Target;
	public float fSpeed;                        //타겟 이동 주기
	public Vector3 fPosSpeed;                //타겟 이동 주기 당 이동 속도
	public Vector3 InitPos;
	public Vector3 LimitPos;

	private float fFrame;

	// Update is called once per frame
	void Update()
	{
		fFrame += Time.deltaTime;
		// Moves once every fSpeed seconds, not every frame.
		if (fFrame >= fSpeed)
		{
			fFrame = 0f;
			// The step uses only this frame's deltaTime, not the whole elapsed period.
			Target.localPosition = Target.localPosition + (fPosSpeed * Time.deltaTime);
			// Resets only within 1 unit of LimitPos, so a path that never comes that close never
			// resets.
			if (Vector3.Distance(Target.localPosition, LimitPos) <= 1f )
			{
				Target.localPosition = InitPos;
			}
		}

	}
}
