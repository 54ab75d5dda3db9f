/*
 * Rotates the object about its local Z axis by Speed degrees per second, frame by frame.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public float Speed;

    void Update()
    {
        transform.localEulerAngles = new Vector3(
            0.0f,
            0.0f,
            transform.localEulerAngles.z + Time.deltaTime * Speed);
    }
}
