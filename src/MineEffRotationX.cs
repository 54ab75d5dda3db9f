/*
 * Sets a random z rotation every physics step while the local z scale is below 0.1.
 */
using UnityEngine;

public class MineEffRotationX : MonoBehaviour {
	
	void FixedUpdate ()
	{
		if( transform.localScale.z < 0.1f ) 
			transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0.0f, 360.0f));
	}
}
