/*
 * Drives an enemy ship that closes in on the player, circles it and fires aimed shots, then leaves
 * matter behind when it dies. Update measures the collider gap and runs Patrol or Attack according
 * to curState. Patrol turns toward the player, approaches and arms Attack once the cooldown is
 * over, and Attack fires one shot and returns to patrol. While in range, Update also orbits the
 * player at a speed that jumps every few seconds and then eases back. Death runs as in the
 * asteroid, through Die and a delayed Deactivate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FighterController : EnemyController
{
    public GameObject projectile;
    /// <summary>
    /// Seconds until the next orbit burst; because it starts at zero, the first Update already
    /// picks one.
    /// </summary>
    private float dodgeCools;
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
        GetComponent<Collider2D>().enabled = true;
        anim.Play(enemyName);
        // A reused instance starts clean: no Deactivate left from its last death, and a new drop.
        CancelInvoke();
        toDrop = 0f;
    }

    public override void Attack()
    {
        Vector3 direction = player.transform.position - transform.position;
 
        // Subtracting 270, the same as adding 90, turns the local down axis toward the player:
        // with the player straight to the right, the angle 0 becomes -270, a quarter turn.
        float rotationZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 270;
 
        // Lerp covers only part of the gap each frame, so the ship turns gradually and may fire
        // before it fully faces the player.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(rotationZ, Vector3.forward), Time.deltaTime * lerpSpd);
        
        // The half turn points the bullet's up axis toward the player. The integer overload of
        // Random.Range is used here, so the spread is whole degrees from -7 to 6.
        GameObject bullet = Instantiate(projectile, transform.position, transform.rotation * Quaternion.Euler(0, 0, 180) * Quaternion.Euler(0, 0, UnityEngine.Random.Range(-7,7)));
        bullet.GetComponent<EnemyBulletController>().atk = atk;

        attackCools = 1.5f;
        curState = states.patrol;
    }

    public override void Patrol()
    {
        Vector3 direction = player.transform.position - transform.position;
 
        float rotationZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 270;
 
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(rotationZ, Vector3.forward), Time.deltaTime * lerpSpd);
        
        if (distance > attackRange) {
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, spd * Time.deltaTime);
        }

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
        if (dodgeCools > 0) dodgeCools -= Time.deltaTime;
        if (health <= 0f) Die();

        // RotateAround moves the fighter along a circle about the player and turns it by the same
        // angle, at curOrbitSpd degrees per second.
        if (distance <= attackRange) {
            transform.RotateAround(player.transform.position, Vector3.forward, curOrbitSpd * Time.deltaTime);
        }

        // Every 3.5 to 6 seconds the orbit speed jumps to between 90 and 110.
        if (dodgeCools <= 0) {
            curOrbitSpd = UnityEngine.Random.Range(90f, 110f);
            dodgeCools = UnityEngine.Random.Range(3.5f, 6f);
        }

        // Each frame closes 2.5 times deltaTime of the gap to orbitSpd: going from 100 toward 30
        // at 60 frames per second, about 35 is left after one second.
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
            // The same piece sizes as the asteroid, but each piece is instantiated rather than
            // pooled.
            while (toDrop < matterDrop) 
            {
                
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
                    // Small pieces finish the drop and can overshoot matterDrop by less than one
                    // small piece.
                    Instantiate(smallMatter.gameObject, pos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f), Quaternion.identity);
                    toDrop += smallMatter.matterAmt;
                }
            }
        }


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
}
