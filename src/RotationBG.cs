/*
 * Spins the object each frame by turnSpeed degrees per second.
 */
using UnityEngine;

public class RotationBG : MonoBehaviour
{

    public bool aroundPoint;
    public float turnSpeed = 5f;

    void Update()
    {
        // True spins it about its local up axis, false about its local forward axis.
        if (aroundPoint)
            transform.Rotate(Vector3.up, turnSpeed * Time.deltaTime);
            else
            transform.Rotate(Vector3.forward, turnSpeed * Time.deltaTime);
    }
}
