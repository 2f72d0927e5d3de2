/*
 * An enemy that moves straight toward the player until it is within attackRange. Once there, it
 * orbits the player if it has no parent posse. It dies when health reaches zero or when its
 * collider is more than 100 units from the player's. Death plays the death clip and disables the
 * collider, and after the clip's length Deactivate scatters matter pickups totalling at least
 * matterDrop, then returns the object inactive for reuse.
 */
using UnityEngine;

public class StarSunshineController : StarPosseController
{
    PlayerController player;
    Rigidbody2D bod;
    Animator anim;
    public float maxHealthLow;
    public float maxHealthHigh;
    /// <summary>
    /// maxHealth is rolled once in Awake, so a pooled instance keeps the same maximum each time it
    /// is reused. OnEnable only refills health to it.
    /// </summary>
    float maxHealth;
    float health;
    float attackCools;
    float cools;
    public float attackRange = 4;
    public float atk;
    public float spd;
    public float slamSpd;
    public float lerpSpd;
    public float uiLerpSpd;
    public AnimationClip deathAnim;
    float toDrop = 0;
    float distance;
    public float orbitSpd;

    Collider2D col;
    Collider2D playerCol;
    private void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        bod = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        waveCont = FindObjectOfType<WaveController>();

        col = GetComponent<Collider2D>();
        playerCol = player.GetComponent<Collider2D>();

        // The float Range includes its maximum, so with low 10 and high 20 the result lies
        // anywhere from 10 to 21.
        maxHealth = Random.Range(maxHealthLow, maxHealthHigh + 1);
        matterDrop = Random.Range(matterLow, matterHigh);
    }

    private void OnEnable()
    {
        // toDrop is reset here so that a reused enemy drops its full matter again instead of
        // starting from the last total.
        base.OnEnable();
        toDrop = 0;
        health = maxHealth;
        anim.Play(enemyName);
    }


    public override void Attack()
    {
        
    }

    public override void Patrol()
    {
        // At exactly attackRange the enemy neither moves nor considers attacking.
        if(distance > attackRange)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, spd * Time.deltaTime);
        }
        if (distance < attackRange)
        {
            if (attackCools <= 0) curState = states.attack;
        }
        if (attackCools > 0)
            attackCools -= Time.deltaTime;
    }


    /// <summary>
    /// Runs once per death: disabling the collider makes Update return early afterwards, so the
    /// distance and health checks cannot call it again. Any child posse is detached from this one.
    /// </summary>
    public override void Die()
    {
        anim.Play(enemyName + "Death");
        GetComponent<Collider2D>().enabled = false;
        bod.velocity = Vector2.zero;
        // Deactivation waits for the death clip's full length, so the animation finishes before
        // the drops appear.
        Invoke("Deactivate", deathAnim.length);
        if (childPosse != null)
            childPosse.parentPosse = null;
    }

    void Deactivate()
    {
        if(canDrop)
        {
            // Drops are scattered up to half a unit around this fixed point. For example, with
            // pieces of 10, 5 and 1 and a matterDrop of 17, it drops 10, then 5, then 1 and 1.
            Vector3 pos = transform.position;
                // Drops pieces until the running total reaches matterDrop, so the total can
                // overshoot by less than a small piece.
                while (toDrop < matterDrop)
                {
                    // The largest piece below what is still to drop, so drops start big and shrink.
                    if (matterDrop - toDrop > bigMatter.matterAmt)
                    {
                        Instantiate(bigMatter.gameObject, pos + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), 0), Quaternion.identity);
                        toDrop += bigMatter.matterAmt;
                    }
                    else if (matterDrop - toDrop > medMatter.matterAmt)
                    {
                        Instantiate(medMatter.gameObject, pos + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), 0), Quaternion.identity);
                        toDrop += medMatter.matterAmt;
                    }
                    else
                    {
                        Instantiate(smallMatter.gameObject, pos + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), 0), Quaternion.identity);
                        toDrop += smallMatter.matterAmt;
                    }
                }
        }
        // The parent link is cleared before deactivation, so a reused instance starts out
        // unattached.
        parentPosse = null;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // A dying enemy (Die turned its collider off) only waits for Deactivate.
        if (!col.enabled) return;

        // Collider2D.Distance measures the gap between the two collider surfaces, not between
        // centres, and it turns negative when they overlap.
        distance = col.Distance(playerCol).distance;
        switch (curState)
        {
            case states.patrol:
                Patrol();
                break;
            case states.attack:
                Attack();
                break;
        }
        if (distance > 100)
            Die();
        // RotateAround the z axis swings the enemy around the player at orbitSpd degrees per
        // second while it stays in range.
        if(distance <= attackRange && parentPosse == null)
        {
            transform.RotateAround(player.transform.position, Vector3.forward, orbitSpd * Time.deltaTime);
        }
        if (health <= 0)
            Die();
        if (attackCools > 0)
            attackCools -= Time.deltaTime;
    }

    /// <summary>
    /// Only subtracts the damage. Update notices zero or less health on its next run and calls Die.
    /// </summary>
    public override void TakeDamage(float amt)
    {
        health -= amt;
    }
}
