/*
 * Drives an enemy that moves toward the player and, once within attackRange, launches a new
 * fighter from its prefab every 4 to 8 seconds. Update measures the collider gap and runs Patrol
 * or Attack according to curState. Patrol approaches, counts down the cooldown and arms the
 * attack, and Attack instantiates the fighter at fighterSpawn, sets the next wait and returns to
 * patrol. Death runs as in the asteroid: Die disables the collider, and Deactivate, after the
 * death clip, spawns matter, leaves the wave's enemy list and disables the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpaceportController : EnemyController
{
    public GameObject fighter;
    public GameObject fighterSpawn;
    public AnimationClip spawnAnim;
    private PlayerController player;
    private Rigidbody2D bod;
    private Animator anim;
    public float maxHealthLow = 0;
    public float maxHealthHigh = 0;
    private float maxHealth;
    private float health = 0f;
    /// <summary>
    /// Seconds before the next launch; the field starts at 0, so the first launch comes as soon as
    /// the spaceport reaches range.
    /// </summary>
    private float attackCools = 0f;
    private float cools = 0f;
    public float atk;
    public float spd;
    public float orbitSpd;
    private float curOrbitSpd;
    public float lerpSpd;
    public float uiLerpSpd;
    public float attackRange = 4f;
    public AnimationClip deathAnim;
    private float distance;
    private WaveController waveCont;
    private Collider2D col;
    private Collider2D playerCol;
    private float toDrop = 0f;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        bod = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        waveCont = FindObjectOfType<WaveController>();
        col = GetComponent<Collider2D>();
        playerCol = player.GetComponent<Collider2D>();
        maxHealth = UnityEngine.Random.Range(maxHealthLow, maxHealthHigh + 1);
        matterDrop = UnityEngine.Random.Range(matterLow, matterHigh);
        curOrbitSpd = orbitSpd;
    }

    void OnEnable() 
    {
        waveCont.thisWavesEnemyList.Add(this);
        health = maxHealth;
        // Turns back on the collider that Die switched off, letting Update run again.
        GetComponent<Collider2D>().enabled = true;
        anim.Play(enemyName);
        // A reused instance starts clean: no Deactivate left from its last death, and a new drop.
        CancelInvoke();
        toDrop = 0f;
    }

    public override void Attack() {
        // Update calls Attack before its health check, so this keeps a spaceport at zero health
        // from launching in the frame it dies.
        if (health > 0)
        {
            Instantiate(fighter, fighterSpawn.transform.position, transform.rotation);
            // This wait is counted down in Patrol whether or not the spaceport is in range.
            attackCools = UnityEngine.Random.Range(4f, 8f);
            curState = states.patrol;
        }
    }

    void SwitchToAttack() 
    {
        curState = states.attack;
    }

    public override void Patrol()
    {
        
        if (distance > attackRange) {
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, spd * Time.deltaTime);
        }

        // Inside range the spaceport stops moving and just waits out the cooldown.
        if (distance <= attackRange) {
            if (attackCools <= 0) {
                curState = states.attack;
            }
        }

        if (attackCools > 0) attackCools -= Time.deltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        // A dying enemy (Die turned its collider off) only waits for Deactivate.
        if (!col.enabled) return;

        distance = col.Distance(playerCol).distance;
        
        switch (curState){
            case states.patrol: Patrol(); break;
            case states.attack: Attack(); break;
        }

        if (distance > 100) Die();

        if (health <= 0f) Die();

        curOrbitSpd = Mathf.Lerp(curOrbitSpd, orbitSpd, 2.5f * Time.deltaTime);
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
            // Piece sizes work as for the fighter: the largest below what is still to drop.
            while (toDrop < matterDrop) 
            {
                
                // With big 10, medium 5 and small 1, a remainder of 12 gives a big and then two
                // smalls, because 2 is not above 5.
                if (matterDrop - toDrop > bigMatter.matterAmt) 
                {
                    Instantiate(bigMatter.gameObject, pos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f), Quaternion.identity);
                    toDrop += bigMatter.matterAmt;
                }

                else if (matterDrop - toDrop > medMatter.matterAmt) 
                {
                    Instantiate(medMatter.gameObject, pos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f), Quaternion.identity);
                    toDrop += medMatter.matterAmt;
                } 

                else 
                {
                    Instantiate(smallMatter.gameObject, pos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f), Quaternion.identity);
                    toDrop += smallMatter.matterAmt;
                }
            }
        }


        // A dropping spaceport leaves the loop only once toDrop reaches matterDrop, so this branch
        // runs on both paths.
        if (!canDrop || toDrop >= matterDrop) 
        {
            waveCont.thisWavesEnemyList.Remove(this);
            gameObject.SetActive(false);
        }
    }

    public override void TakeDamage(float amt) 
    {
        // Death is picked up by Update on its next frame, not here.
        health -= amt;
    }
}
