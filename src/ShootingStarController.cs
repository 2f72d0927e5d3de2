/*
 * Drives a star enemy that jumps between spots derived from the camera's view size and shoots at
 * the player shortly after each jump; killing it drops matter and unlocks a weapon. Update runs a
 * small cycle on curState: Patrol waits out attackCools and switches to attack, and the attack
 * state calls Teleport. Teleport moves the star, sets a new cooldown and uses Invoke to schedule
 * Attack, which fires one aimed shot. Death goes through Die and a delayed Deactivate, which
 * spawns the drop, calls WeaponController.UnlockStar and disables the object. The star does not
 * add itself to the wave's enemy list, and it vanishes by itself after timeToDespawn seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShootingStarController : EnemyController
{
    private PlayerController player;
    private WeaponController weapons;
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
    public float lerpSpd;
    public float uiLerpSpd;
    public float attackRange = 4f;
    public AnimationClip deathAnim;
    private float distance;
    public float buffTime = 3f;
    private float buffSpd;
    private float buffAtk;
    private bool canShoot = false;
    public GameObject projectile;
    public GameObject projSpawn;
    private float atkTime;
    public float timeToDespawn;
    private float curTime;
    private Collider2D col;
    private Collider2D playerCol;
    private GameController cont;
    private float toDrop = 0f;

    void Awake()
    {
        cont = FindObjectOfType<GameController>();
        weapons = FindObjectOfType<WeaponController>();
        player = FindObjectOfType<PlayerController>();
        bod = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        col = GetComponent<Collider2D>();
        playerCol = player.GetComponent<Collider2D>();
        maxHealth = UnityEngine.Random.Range(maxHealthLow, maxHealthHigh + 1);
        matterDrop = UnityEngine.Random.Range(matterLow, matterHigh);
    }

    void OnEnable() 
    {
        health = maxHealth;
        anim.Play(enemyName);
        curTime = 0;
    }

    public override void Attack()
    {
        // canShoot makes sure one teleport yields at most one shot, whether from the state machine
        // or the delayed Invoke; a dead star's Invoke fires none.
        if (canShoot && health > 0) {
            Vector3 direction = player.transform.position - transform.position;

            float rot = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            Quaternion quat = Quaternion.AngleAxis(rot, Vector3.forward);

            // The extra -90 degrees points the bullet's local up axis along rot; the spread adds a
            // float of up to 3 degrees either way, and the shot leaves from projSpawn.
            GameObject bullet = Instantiate(projectile, projSpawn.transform.position, quat * Quaternion.Euler(0, 0, -90) * Quaternion.Euler(0, 0, UnityEngine.Random.Range(-3f, 3f)));
            bullet.GetComponent<EnemyStarProjectile>().atk = atk;
            canShoot = false;
            curState = states.patrol;
        }
    }

    public void Teleport() 
{
        canShoot = true;
        int i = UnityEngine.Random.Range(0, 3);
        // horizSize is half the view's width in world units plus one, rounded: orthographic size
        // 10 on a 1920 by 1080 screen gives 17.8 + 1, so 19. Its half also bounds the vertical
        // spots, so with 19 the west and east spots lie between y -4.5 and 4.5.
        float horizSize = Mathf.Round(Camera.main.orthographicSize * Screen.width / Screen.height + 1);

        switch(i) {
            // spawn west
            case 0: 
                // West places x 5 to 10 units inside the left edge: from -14 to -9 when horizSize
                // is 19.
                Vector3 west = new Vector3(-horizSize + UnityEngine.Random.Range(5f, 10f), UnityEngine.Random.Range(-(horizSize / 2) + 5, (horizSize / 2) - 5), 0);
                transform.position = west;
                transform.rotation = Quaternion.Euler(0, 0, 0);
                break;

            // spawn north
            case 1:
                // North places y 5 to 10 units below horizSize / 2, from -0.5 to 4.5 when
                // horizSize is 19, with x anywhere across the full width.
                Vector3 north = new Vector3(UnityEngine.Random.Range(-horizSize, horizSize), ((horizSize / 2) - UnityEngine.Random.Range(5f, 10f)), 0);
                transform.position = north;
                transform.rotation = Quaternion.Euler(0, 0, 0);

                gameObject.SetActive(true);
                break;

            // spawn east
            case 2:
                Vector3 east = new Vector3(horizSize - UnityEngine.Random.Range(5f, 10f), UnityEngine.Random.Range(-(horizSize / 2) + 5, (horizSize / 2) - 5), 0);
                transform.position = east;
                transform.rotation = Quaternion.Euler(0, 0, 0);

                gameObject.SetActive(true);
                break;

            // spawn south
            case 3:
                Vector3 south = new Vector3(UnityEngine.Random.Range(-horizSize, horizSize), (-(horizSize / 2) - UnityEngine.Random.Range(5f, 10f)), 0);
                transform.position = south;
                transform.rotation = Quaternion.Euler(0, 0, 0);

                gameObject.SetActive(true);
                break;
        }

        // The cooldown of at least 1 second always outlasts the shot delay of at most 0.75, so
        // while the star lives, each jump's shot comes before the next jump.
        attackCools = UnityEngine.Random.Range(1f, 2f);
        atkTime = UnityEngine.Random.Range(0.5f, 0.75f);
        // Within this class, Attack is reached only through this Invoke, because the attack state
        // in Update calls Teleport instead.
        Invoke("Attack", atkTime);
        curState = states.patrol;
    }

    public override void Patrol()
    {
        if (attackCools <= 0) {
            curState = states.attack;
        }
    }

    public override void Die() 
    {
        anim.Play(enemyName + "Death");
        // With the collider off, Update returns early from the next frame on, so the jump cycle
        // and the death checks stop.
        GetComponent<Collider2D>().enabled = false;
        bod.velocity = Vector2.zero;
        Invoke("Deactivate", 0.5f);
        // The unlock feedback shows once, as Die runs once.
        cont.starImage.color = Color.white;
        cont.PlayWeaponUnlock("Unlocked Star Cannon!", true);
        Invoke("Deactivate", deathAnim.length);
    }

    private void Deactivate() 
    { 
        if (canDrop) 
        {
            Vector3 pos = transform.position;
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
                    Instantiate(smallMatter.gameObject, pos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f), Quaternion.identity);
                    toDrop += smallMatter.matterAmt;
                }
            }
        }

        // The unlock is granted whether or not matter was dropped.
        weapons.UnlockStar();

        gameObject.SetActive(false);
        
    }

    // Update is called once per frame
    void Update()
    {
        // A dying star (Die turned its collider off) only waits for Deactivate.
        if (!col.enabled) return;

        distance = col.Distance(playerCol).distance;

        switch (curState){
            case states.patrol: Patrol(); break;
            case states.attack: Teleport(); break;
        }

        if (distance > 100) Die();

        if (health <= 0f) Die();

        if (attackCools > 0) attackCools -= Time.deltaTime;

        curTime += Time.deltaTime;

        // Timing out disables the star directly and skips Die, so there is no death clip, no drop
        // and no unlock.
        if (curTime >= timeToDespawn) {
            gameObject.SetActive(false);
        }
    }

    public override void TakeDamage(float amt) 
    {
        health -= amt;
    }
} 
