/*
 * Each late frame, while a shake timer is running, the camera is jolted by a random offset of up
 * to shakeAmt, then eased toward the player's x and y at depth -10. ScreenShake only restarts that
 * timer.
 */
using UnityEngine;

//camera handles shaking and smooth follows
public class CameraController : MonoBehaviour
{
    PlayerController player;
    public float lerpSpd;
    public float shakeAmt;
    [Range(0,1)]
    public float shakeLength;
    float shakeDur;


    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
    }


    void LateUpdate()
    {
        if(Application.isEditor)
        {
            if (Input.GetKey(KeyCode.P))
            {
                ScreenShake();
            }
        }
        if(shakeDur > 0)
        {
            transform.position = transform.position + Random.insideUnitSphere * shakeAmt;
            shakeDur -= Time.deltaTime;
        }
        // This runs after the shake offset is applied, so the jolt is partly pulled back toward
        // the player in the same frame.
        transform.position = Vector3.Lerp(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, -10), lerpSpd * Time.deltaTime);

    }

    public void ScreenShake()
    {
        shakeDur = shakeLength;
    }
}
