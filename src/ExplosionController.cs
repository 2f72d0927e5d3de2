using UnityEngine;

/// <summary>
/// Damages enemies inside it on one shared cooldown, so it hits once per timeBetweenAttacks
/// overall, not per enemy, and lasts for the clip's length.
/// </summary>
public class ExplosionController : MonoBehaviour
{
    public float atk;       // Damage of the explosion
    public AnimationClip clip;  // Animation clip

    private Animator anim;      // Animation component
    private Vector3 startSize;  // Original scale of the explosion
    private PlayerController player;    // Player object
    private WeaponController weapons;   // Weapons object
    private GameController cont;    // GameController object
    private float dmg;      // Explosion's damage with or without a crit
    private float atkCools; // Attack cooldowns
    public float timeBetweenAttacks = .2f;  // Time between attacks
    private AudioSource src;    // Audio source

    private void Awake()
    {
        src = GetComponent<AudioSource>();
        cont = FindObjectOfType<GameController>();
        anim = GetComponent<Animator>();
        player = FindObjectOfType<PlayerController>();
        weapons = FindObjectOfType<WeaponController>();
        startSize = transform.localScale;
        atkCools = 0;
    }

    private void OnEnable()
    {
        src.Play();     // Play audio
        anim.Play("Explosion");     // Play explosion animation
        // Example: startSize (1,1,1) and player startSize (2,2,2) give a scale of (2,2,2).
        transform.localScale = startSize + player.startSize / 2f;   // Alter explosion's size based on player's
        // clip should be the clip of the "Explosion" state, or the object is deactivated before or
        // after the animation ends.
        Invoke("Disable", clip.length); // Deactivate after it ends
    }

    private void Update()
    {
        if (atkCools > 0) atkCools -= Time.deltaTime;   // Keep track of cooldowns
    }

    private void Disable()
    {
        gameObject.SetActive(false);    // Deactivate gameobject
    }

    private void OnDisable()
    {
        CancelInvoke();     // Cancel any invokes
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Apply damage to the enemy as long as it is within the explosion by a certain interval
        if(collision.CompareTag("Enemy"))
        {
            // With several enemies overlapping, only the first stay callback after the cooldown
            // lands a hit.
            if(atkCools <= 0) ExplodeDamage(collision.GetComponent<EnemyController>());
        }
    }

    public void ExplodeDamage(EnemyController enem)
    {
        // Random.value is in [0,1], so a critChance of 0.25 crits about a quarter of the time and
        // 1 or more always crits.
        if(Random.value < weapons.critChance)
        {
            // If the explosion crits, deal 3x the original damage
            dmg = atk * 3;
        }
        else dmg = atk;

        // Get a hitobject for damage indicator and implement the attack
        HitObjController hitObject = cont.GetHitObj().GetComponent<HitObjController>();
        hitObject.transform.position = transform.position + new Vector3(Random.Range(-0.3f, 0.3f), 0, 0);
        // Only a crit makes dmg exceed atk, and only when atk is positive. Example: atk 10 crits
        // to 30 and shows 30 flagged as a crit.
        hitObject.SetText(Mathf.RoundToInt(dmg), dmg > atk);
        hitObject.gameObject.SetActive(true);
        enem.TakeDamage(dmg);
        atkCools = timeBetweenAttacks;
    }
}
