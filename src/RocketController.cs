using UnityEngine;

/// <summary>
/// Locks onto the first enemy found in a forward sweep and keeps it until the next enable. On
/// touching an enemy or a pot, it hands its damage to an explosion.
/// </summary>
public class RocketController : MonoBehaviour
{
    private Transform target;   // Current target that the rocket will home in 
    public float atkLow;        // The lowest damage dealt on explosion
    public float atkHigh;       // The highest damage dealt on explosion
    private float atk;          // Damage dealt on explosion

    public float spd;           // Forward speed
    public float startSpd;      // Initial forward speed
    private float curSpd;       // Current speed

    private Rigidbody2D bod;    // Rigidbody

    // Various lerp speeds
    public float lerpSpd; 
    public float spdLerpSpd;

    private GameController cont;    // GameController
    private Vector3 startSize;      // Original scale of the rocket
    private PlayerController player;    // Player

    public bool sizeIncrease = false;

    private WeaponController weapons;   // Weapons
    private float dmg;                  // Damage of the explosion
    private AudioSource src;            // Audio source
    public AudioClip clip;              // Sound clip

    private void Awake()
    {
        src = GetComponent<AudioSource>();
        weapons = FindObjectOfType<WeaponController>();
        cont = FindObjectOfType<GameController>();
        bod = GetComponent<Rigidbody2D>();
        player = FindObjectOfType<PlayerController>();
        startSize = transform.localScale;
    }

    private void OnEnable()
    {
        src.Play();     // Play audio
        // Rolled once per enable, so every explosion from this rocket uses the same damage.
        atk = Random.Range(atkLow, atkHigh);    // Get random damage
        target = null;      // Reset target
        transform.localScale = startSize + player.startSize / 2f;   // Alter rocket's scale based on player's scale
        // The startSpd force is only the first push. Homing movement uses curSpd, which ramps up
        // from zero.
        curSpd = 0;     // Reset current speed
        bod.AddForce(transform.up * startSpd);  // Add initial force
        Invoke("Disable", 5f);  // Disable rocket after a while if it doesnt hit anything
    }

    private void Update()
    {
        // Overrides the player-based scale from OnEnable with 30 on every frame while set.
        if (sizeIncrease) transform.localScale = new Vector3(30, 30, 30); 

        if(target == null)
        {
            // Get a hit of circle around the rocket and look for an enemy within range
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, 3, transform.up, 7);
            
            if(hits != null)
            {
                foreach(RaycastHit2D hit in hits)
                {
                    if(hit.collider.CompareTag("Enemy"))
                    {
                        // A target that later goes inactive stays assigned, so homing stops
                        // instead of a new search starting.
                        target = hit.collider.transform;
                        break;
                    }
                }
            }
        }

        // Rotate towards the enemy if available
        if(target != null && target.gameObject.activeInHierarchy)
        {
            // The vector runs from the rocket to the target. The angle derived from it only turns
            // the sprite; MoveTowards does the moving.
            var dir = target.position - transform.position;
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * lerpSpd);
            // Moves straight at the target without overshooting, on top of the velocity left from
            // the initial force.
            transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * curSpd);
        }

        // Example: spd 10, spdLerpSpd 2 at 60 fps gives about 0.33 after the first frame. It ramps
        // even while there is no target.
        curSpd = Mathf.Lerp(curSpd, spd, Time.deltaTime * spdLerpSpd);  // Increase speed gradually 
    }

    private void OnDisable()
    {
        CancelInvoke();     // Cancel invokes
    }

    private void Disable()
    {
        gameObject.SetActive(false);    // Deactivate rocket
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Enemy"))
        {
            ExplosionController exp = cont.GetExplosionObj().GetComponent<ExplosionController>();   // Call for explosion object from game controller
            exp.atk = atk;      // Set damage
            exp.transform.position = transform.position;    // Move explosion to roceket position
            exp.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));  // Make random rotation for explosion
            exp.gameObject.SetActive(true);     // Activate explosion
            // Until then, each further enemy or pot contact spawns another explosion.
            Invoke("Disable", .1f);     // Disable after a fraction of a second (so explosion object can be called)
        }

        if(collision.CompareTag("Pot"))     // Same procedure for pot
        {
            // Deactivating the pot first makes its OnDisable drop a broken pot.
            collision.gameObject.SetActive(false);
            ExplosionController exp = cont.GetExplosionObj().GetComponent<ExplosionController>();
            exp.atk = atk;
            exp.transform.position = transform.position;
            exp.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
            exp.gameObject.SetActive(true);
            Invoke("Disable", .1f);
        }
    }
}
