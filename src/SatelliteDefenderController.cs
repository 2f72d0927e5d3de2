/*
 * Drives a drone that orbits a followed object until an Enemy enters its trigger, then turns
 * toward that enemy, closes in and attacks with pooled bullets, pooled rockets or a fading laser
 * beam, chosen by style. The trigger callbacks set and clear target, and Update reads it to choose
 * between orbiting and attacking. Every attack resets attackCools, which Update counts down before
 * Attack can run again. The drone's scale follows the player's scale, capped in length by
 * maxDroneSize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SatelliteDefenderController : MonoBehaviour
{
    PlayerController player;
    WeaponController weapons;
    bool needDestination = true;
    public float amplitude = 3;
    public float period = 2;
    Vector3 startSize;
    public float maxDroneSize;
    public GameObject toFollow;
    Vector3 destination;
    public float maxDistance;
    public float enemyDistance;
    float distance;
    public int bulletAmt = 0;
    public CircleCollider2D collider1;
    Vector3 startPos;
    public float spd;
    GameObject target;
    public float lerpSpd;
    public float rotLerpSpd;
    public List<GameObject> bulletList, rocketList;
    public GameObject rocket;
    public BulletController bullet;
    public GameObject[] spawns;
    public float timeBetweenAttacks;
    public int currentSpawn;
    float attackCools;
    bool canAttack;
    float distanceToTarget;

    public enum shootStyle
    {
        bullet,
        laser,
        rocket,
        
    }
    public shootStyle style = shootStyle.bullet;

    public float maxSize = 0.325f;
    public float laserDmg = 0;
    public float laserLerpSpd;
    LineRenderer line;
    GameController cont;
    private void Awake()
    {
        startSize = transform.localScale;
        startPos = transform.position;
        player = FindObjectOfType<PlayerController>();
        weapons = FindObjectOfType<WeaponController>();
        cont = FindObjectOfType<GameController>();
        line = GetComponentInChildren<LineRenderer>();
        line.enabled = false;

        // Only bullets are created ahead of time; the rocket pool starts with whatever rocketList
        // already holds and grows on demand.
        for (int i = 0; i < bulletAmt; i++)
        {
            GameObject obj = Instantiate(bullet.gameObject, transform.position, Quaternion.identity);
            bulletList.Add(obj);
            obj.SetActive(false);
        }

        destination = GetNewDestination();
    }

    /// <summary>
    /// Returns the first inactive pooled bullet. When all are in use, a new one is created inactive
    /// and kept, so the pool only grows. The caller activates it.
    /// </summary>
    public GameObject GetBulletObj()
    {
        for (int i = 0; i < bulletList.Count; i++)
        {
            if (!bulletList[i].activeInHierarchy)
            {
                return bulletList[i];
            }
        }

        GameObject obj = Instantiate(bullet.gameObject, transform.position, Quaternion.identity);
        bulletList.Add(obj);
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Follows the same pooling rule as GetBulletObj, for rockets.
    /// </summary>
    public GameObject GetRocketObj()
    {
        for (int i = 0; i < rocketList.Count; i++)
        {
            if (!rocketList[i].activeInHierarchy)
            {
                return rocketList[i];
            }
        }

        GameObject obj = Instantiate(rocket, transform.position, Quaternion.identity);
        rocketList.Add(obj);
        obj.SetActive(false);
        return obj;
    }

    private void Update()
    {

        if (toFollow != null)
            distance = Vector3.Distance(transform.position, toFollow.transform.position);

        // Scale is set from the player's current scale each frame rather than accumulated. It is
        // clamped at the end of Update so its length never exceeds maxDroneSize.
        transform.localScale = startSize + player.transform.localScale;

        // At time 0, differenceX is 0 and differenceY is minus amplitude, and a full circle takes
        // 2π times period seconds. Each axis is then scaled by the matching coordinate of the
        // start position.
        float time = Time.timeSinceLevelLoad / period;
        float differenceX = amplitude * Mathf.Sin(time);
        float differenceY = -amplitude * Mathf.Cos(time);

        if (attackCools > 0)
            attackCools -= Time.deltaTime;

        if (target == null)
        {
            if (toFollow != null)
            {
                if (distance > maxDistance)
                {

                    needDestination = true;
                    // A new destination is chosen when the drone drifts beyond maxDistance from
                    // what it follows.
                    destination = GetNewDestination();
                }

                transform.rotation = Quaternion.Lerp(transform.rotation, toFollow.transform.rotation, Time.deltaTime * lerpSpd);

                if (toFollow != null)
                    transform.position = Vector3.Lerp(transform.position, toFollow.transform.position + new Vector3(startPos.x * differenceX, startPos.y * differenceY), lerpSpd * Time.deltaTime);

            }

            else
            {
                // With nothing to follow, the first child of the WeaponController becomes the
                // anchor from the next frame on.
                toFollow = FindObjectOfType<WeaponController>().transform.GetChild(0).gameObject;
            }
        }

        if (target != null)
        {
            Vector3 dir = target.transform.position - transform.position;
            // Subtracting 90 degrees points the up axis at the target. For a target directly to
            // the right, atan2 gives 0, the rotation is -90, and up then points along +x.
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * rotLerpSpd);

            distanceToTarget = Vector3.Distance(transform.position, target.transform.position);

            // Within 5 units the drone only turns and holds its position.
            if(distanceToTarget > 5)
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, Time.deltaTime * spd);

            
        }

        canAttack = target != null && attackCools <= 0;

        if (canAttack)
            Attack();

        // Once the width falls to 0.00125 the line hides and the beam stops dealing damage, though
        // its coroutine keeps running.
        line.startWidth = Mathf.Lerp(line.startWidth, 0, laserLerpSpd * Time.deltaTime);
        if (line.startWidth <= 0.00125f)
            line.enabled = false;

        transform.localScale = Vector3.ClampMagnitude(transform.localScale, maxDroneSize);
    }

    Vector3 GetNewDestination()
    {
        Vector3 loc;
        if (toFollow != null)
        {
            // Multiplying two Vector2 values scales each component separately. The followed
            // position's x and y are each scaled by a random unit-circle component and a random
            // length between 0 and maxDistance, and then the player's scale is added.
            loc = player.transform.localScale + (Vector3)((Vector2)toFollow.transform.position * Random.insideUnitCircle * Random.Range(0, maxDistance));
            needDestination = false;
        }

        else
            loc = new Vector3(0, 0, 0);

        return loc;

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            if (target == null)
            {
                target = collision.gameObject;
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {

        if (collision.CompareTag("Enemy"))
        {
            if (target == null)
            {
                target = collision.gameObject;
            }
        }
    }

    /// <summary>
    /// Any Enemy-tagged collider that leaves clears target, even one that was not the target.
    /// OnTriggerStay2D then picks up another enemy still inside.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            target = null;
        }
    }

    void Attack()
    {
        switch (style)
        {
            case shootStyle.bullet:
                Shoot();
                break;

            case shootStyle.laser:
                Laser();
                break;

            case shootStyle.rocket:
                Rocket();
                break;
        }

            
    }

    void Shoot()
    {

        // Bullets leave within 5 degrees either side of the drone's facing.
        float spread = Random.Range(-5f, 5f);

        GameObject spawn = GetBulletObj();
        spawn.transform.position = spawns[currentSpawn].transform.position;
        spawn.transform.rotation = transform.rotation * Quaternion.Euler(0, 0, spread);
        spawn.SetActive(true);

        // Alternates between the first two spawn points, so spawns needs at least two entries.
        if (currentSpawn == 0)
            currentSpawn = 1;
        else
            currentSpawn = 0;

        attackCools = timeBetweenAttacks;
    }

    void Laser()
    {
        
        // Ends any earlier beam loop before starting a new one, so only one raycast loop runs.
        StopAllCoroutines();
        StartCoroutine(FireLaser());
    }

    void Rocket()
    {
        GameObject spawn = GetRocketObj();
        // Rockets always leave from the first spawn point, with no spread.
        spawn.transform.position = spawns[0].transform.position;
        spawn.transform.rotation = transform.rotation;
        spawn.SetActive(true);
        attackCools = timeBetweenAttacks;
    }

    public IEnumerator FireLaser()
    {
        line.enabled = true;
        line.startWidth = maxSize;
        // The cooldown is set when the beam starts, so the next Laser call comes
        // timeBetweenAttacks later and restarts the loop at full width.
        attackCools = timeBetweenAttacks;
        while (true)
        {
            Ray2D ray = new Ray2D(transform.position, transform.up);
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, 15);

            line.SetPosition(0, ray.origin);

            if (hit.collider != null)
            {
                if (!hit.collider.CompareTag("Shield") && !hit.collider.CompareTag("Bullet"))
                {
                    line.SetPosition(1, hit.point);
                }

                // Damage is applied every frame while the beam hits an enemy and is still wider
                // than the cut-off.
                if (hit.collider.CompareTag("Enemy") && line.startWidth > 0.00125f)
                {
                    hit.collider.gameObject.GetComponent<EnemyController>().TakeDamage(laserDmg);
                    HitObjController hitObject = cont.GetHitObj().GetComponent<HitObjController>();
                    hitObject.transform.position = line.GetPosition(1) + new Vector3(Random.Range(-0.3f, 0.3f), 0);
                    hitObject.SetText(Mathf.RoundToInt(laserDmg), false);
                    hitObject.gameObject.SetActive(true);
                }
            }
            else
            {
                line.SetPosition(1, ray.GetPoint(15));
            }

            yield return null;
        }
    }
}
