/*
 * Drives an enemy that homes in on the player, slams into it and scatters matter pickups when it
 * dies. Each frame, Update measures the gap between the colliders and runs Patrol or Attack
 * according to curState. Patrol closes in and arms the attack once the cooldown is over, and
 * Attack gives one push and goes back to patrol. Die turns the collider off, which halts Update,
 * and schedules Deactivate; Deactivate spawns the drop, leaves the wave's enemy list and disables
 * the object, and OnEnable resets this state for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AsteroidController : EnemyController
{
    private PlayerController player;
    private Rigidbody2D bod;
    private Animator anim;
    public float maxHealthLow = 0;
    public float maxHealthHigh = 0;
    private float maxHealth;
    private float health = 0f;
    private float attackCools = 0f;
    private float cools = 0f;
    public float atk;
    public float spd;
    public float slamSpd;
    public float lerpSpd;
    public float uiLerpSpd;
    public float attackRange = 4f;
    private float distance;
    public AnimationClip deathAnim;
    private Image healthUI;
    private WaveController waveCont;
    private Collider2D col;
    private Collider2D playerCol;
    private float matterAmt;
    private float toDrop = 0f;
    private GameController cont;

    void Awake()
    {
        cont = FindObjectOfType<GameController>();
        player = FindObjectOfType<PlayerController>();
        bod = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        waveCont = FindObjectOfType<WaveController>();
        col = GetComponent<Collider2D>();
        playerCol = player.GetComponent<Collider2D>();
        // These values are rolled only here, so a re-enabled instance keeps both; with low 3 and
        // high 5, this float overload gives any health from 3 to 6.
        maxHealth = UnityEngine.Random.Range(maxHealthLow, maxHealthHigh + 1);
        matterDrop = UnityEngine.Random.Range(matterLow, matterHigh);
    }

    private void OnEnable() 
    {
        waveCont.thisWavesEnemyList.Add(this);
        
        health = maxHealth;
        GetComponent<Collider2D>().enabled = true;
        anim.Play(enemyName);
        // A reused instance starts clean: no Deactivate left from its last death, and a new drop.
        CancelInvoke();
        toDrop = 0f;
        canDrop = true;
    }

    public override void Attack()
    {
        Vector3 dir = player.transform.position - transform.position;
        
        // dir is not normalised, so the push grows with the distance to the player.
        bod.AddForceAtPosition(dir * slamSpd, transform.position);

        attackCools = 1.5f;
        curState = states.patrol;
        bod.velocity = Vector2.zero;
    }

    public override void Patrol()
    {
        // At exactly attackRange neither check passes, so for that frame the asteroid neither
        // moves nor attacks.
        if (distance > attackRange) {
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, spd * Time.deltaTime);
        }

        if (distance < attackRange) {
            if (attackCools <= 0) curState = states.attack;
        }

        if (attackCools > 0) attackCools -= Time.deltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        // A dying enemy (Die turned its collider off) only waits for Deactivate.
        if (!col.enabled) return;

        // This measures between collider edges rather than centres, and ColliderDistance2D reports
        // a negative value while they overlap.
        distance = col.Distance(playerCol).distance;

        switch (curState){
            case states.patrol: Patrol(); break;
            case states.attack: Attack(); break;
        }

        if (distance > attackRange) curState = states.patrol;
        if (distance > 100) Die();
        if (health <= 0f) Die();
    }

    public override void Die() 
    {
        anim.Play(enemyName + "Death");
        GetComponent<Collider2D>().enabled = false;
        bod.velocity = Vector2.zero;
        Invoke("Deactivate", deathAnim.length);
    }

    private void Deactivate() 
    {
        if (canDrop) 
        {
            Vector3 pos = transform.position;

            // Picks the largest piece whose size is below what is still to drop. Example: small 1,
            // medium 5, big 10, matterDrop 17 gives a big, a medium and two smalls.
            while (toDrop < matterDrop) 
            {
                // The comparison is strict: with exactly 10 left and a big piece of 10, a medium
                // is taken instead.
                if (matterDrop - toDrop > bigMatter.matterAmt) 
                {
                    matterAmt = bigMatter.matterAmt;
                }

                else if (matterDrop - toDrop > medMatter.matterAmt) 
                {
                    matterAmt = medMatter.matterAmt;
                } 

                else 
                {
                    // A small is taken even when less than its size is left, so the total can pass
                    // matterDrop: 0.4 left with a small of 1 ends 0.6 over.
                    matterAmt = smallMatter.matterAmt;
                }

                // Pieces come from GameController and are only placed and activated here, not
                // instantiated.
                MatterController matter = cont.GetMatterObj(matterAmt);
                matter.transform.position = pos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f);
                matter.gameObject.SetActive(true);
                toDrop += matterAmt;
            }
        }

        // While canDrop is set, the loop ends only once toDrop reaches matterDrop, so this branch
        // runs on both paths.
        if (!canDrop || toDrop >= matterDrop) 
        {
            waveCont.thisWavesEnemyList.Remove(this);
            gameObject.SetActive(false);
        }
        
    }

    public override void TakeDamage(float amt) 
    {
        health -= amt;
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.CompareTag("Player")) {
            collision.gameObject.GetComponent<PlayerController>().TakeDamage(atk);
            // Ramming the player kills this enemy and forfeits this death's matter drop.
            health -= 999;
            canDrop = false;
        } else if (collision.gameObject.CompareTag("Shield")) {
            // A shield hit costs the shield one point and leaves the asteroid unharmed.
            collision.gameObject.GetComponent<ShieldController>().TakeDamage(1);
        } 
    }
}
