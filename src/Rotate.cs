/*
 * Turns the object about each enabled local axis by Speed degrees on every physics step, so its
 * rate follows the fixed timestep rather than the frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public bool Up = false;
    public bool Forward = true;
    public bool Right = false;

    public float Speed = 0.025f;

    void FixedUpdate()
    {
        if (Up == true)
            transform.Rotate(Vector3.up, Speed);

        if (Forward == true)
            transform.Rotate(Vector3.forward, Speed);

        if (Right == true)
            transform.Rotate(Vector3.right, Speed);
    }
}
