using UnityEngine;

/// <summary>
/// Deactivated rather than destroyed, so each enable restarts the two-second timer, the push and
/// the spin, and each disable must clear the pending timer.
/// </summary>
public class EnemyStarProjectile : MonoBehaviour
{
    public float atk;           // Damage
    public float spd;           // Speed
    private Rigidbody2D bod;    // Rigidbody of bullet
    private GameController cont;    // GameController object
    private Vector3 startSize;      // Original scale of bullet
    private PlayerController player;    // Player object
    private WeaponController weapons;  // Weapons object
    public float rotSpdLow;     // Lowest rotational speed
    public float rotSpdHigh;    // Highest rotational speed
    private float rotSpd;       // The chose rotational speed

    private void Awake()
    {
        cont = FindObjectOfType<GameController>();
        bod = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        Invoke("Disable", 2f);    // Disable 2 seconds after being spawned
        // Applied once, along the facing at enable time, so rotation has to be set before the
        // object is activated.
        bod.AddForce(transform.up * spd);   // Add pushing force at the start
        rotSpd = Random.Range(rotSpdLow, rotSpdHigh);   // Get rotational speed
    }

    private void Update()
    {
        transform.Rotate(0f, 0f, rotSpd * Time.deltaTime);  // Rotate every frame
    }

    private void OnDisable()
    {
        // Stops a Disable queued from an earlier activation from cutting a reused shot short.
        CancelInvoke();     // Cancel any invokes on disable
    }

    private void Disable()
    {
        gameObject.SetActive(false);    // Deactivate object
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hitting player causes player to lose some life
        if (collision.CompareTag("Player"))
        {
            // A hit does not deactivate the star; it keeps flying until its timer runs out.
            collision.GetComponent<PlayerController>().TakeDamage(atk);
        }
    }
}
