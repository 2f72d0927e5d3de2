using UnityEngine;

/// <summary>
/// Every deactivation, whether by hit or by the four-second timeout, leaves a broken pot at the
/// pot's last position and rotation.
/// </summary>
public class PotController : MonoBehaviour
{
    public float atk;       // Attack of the pot
    public float spd;       //Speed the pot goes
    private Rigidbody2D bod;    // Rigidbody of the pot
    
    // Rotational speeds
    public float rotSpd;    
    public float lerpSpd;
    private float curRotSpd;  

    /// <summary>
    /// Must be set before activation because OnEnable pushes along it at once. It is not
    /// normalized, so its length scales the force.
    /// </summary>
    [HideInInspector] public Vector2 dir;   // Direction the pot is going
    public float confusedTime;      // The amount of confusion caused when hits the player

    private GameObject brokenPot;   // The pot gameobject holding the broken pot sprites
    private GameController cont;    // GameController object

    private void Awake()
    {
        cont = FindObjectOfType<GameController>();
        bod = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        bod.AddForce(dir * spd * Time.deltaTime);   // Add set velocity
        // Starts between rotSpd and twice that, then eases back toward rotSpd in Update. Example:
        // rotSpd 100 starts between 100 and 200 and settles at 100.
        curRotSpd = Random.Range(rotSpd, rotSpd * 2);   // Randomize rotational speed
        Invoke("Disable", 4f);  // Invoke disable after 4 seconds if pot does not hit anything
    }

    private void Disable()
    {
        gameObject.SetActive(false);    // Deactivate pot
    }

    private void OnDisable()
    {
        brokenPot = cont.GetBrokenPot();    // Ask for a broken pot object from gamecontroller
        brokenPot.transform.position = transform.position; // Set position and rotation to current ones
        brokenPot.transform.rotation = transform.rotation;
        brokenPot.SetActive(true);  // Activate broken pot
        CancelInvoke(); // Cancel any invokes
    }

    private void Update()
    {
        curRotSpd = Mathf.Lerp(curRotSpd, rotSpd, lerpSpd * Time.deltaTime);
        transform.Rotate(0f, 0f, curRotSpd * Time.deltaTime);   // Keep rotating pot based on calculated rotational speed
        // Force is added every frame, so the pot keeps gaining speed along dir for as long as it
        // is active.
        bod.AddForce(dir * spd * Time.deltaTime);   // Push the object to move in a direction
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))  // If pot hits a player
        {
            WeaponController weapCont = collision.GetComponentInChildren<WeaponController>();
            // Confusion adds up: a second hit before the cooldown expires extends it by another
            // confusedTime.
            if (weapCont.canConfuse) weapCont.confusedCools += confusedTime;   // Apply confused cooldown
            collision.GetComponent<PlayerController>().TakeDamage(atk);     // Take damage
            // OnDisable cancels any other queued Disable, so several contacts still produce only
            // one broken pot.
            Invoke("Disable", .001f);   // Invoke disable after a fraction of a second
        }
        else if(collision.CompareTag("Shield"))     // If pot hits the player's shield
        {
            // The shield loses one point of durability regardless of atk.
            collision.GetComponent<ShieldController>().TakeDamage(1); // Take only 1 damage (durability wise)
            Invoke("Disable", .001f);
        }
        else if(!collision.CompareTag("Enemy"))     // Likewise, if it doesnt hit enemy, disable it after a fraction of a second
        {
            // Enemies are passed through; any other collider, tagged or not, breaks the pot.
            Invoke("Disable", .001f);
        }
    }
}
