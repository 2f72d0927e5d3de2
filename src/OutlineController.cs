/*
 * Pulses the scale: x grows by amplitude times |sin| and y by amplitude times |cos| of time, so
 * they peak alternately. z is set to 0.
 */
using UnityEngine;

public class OutlineController : MonoBehaviour
{
    Vector3 startScale;
    public float period, amplitude;

    void Awake()
    {
        startScale = transform.localScale;
    }

    void Update()
    {
        transform.localScale = new Vector3( startScale.x + (amplitude * Mathf.Abs(Mathf.Sin(Time.time * period))), startScale.y + (amplitude * Mathf.Abs(Mathf.Cos(Time.time * period))), 0);
    }
}
