/*
 * Star projectile that resets itself on each enable: it sizes itself relative to the player, rolls
 * its damage and spin speed, is pushed along its up axis, and deactivates after two seconds. On
 * touching an enemy it may triple its damage as a critical hit, shows a floating number taken from
 * the game controller, and applies the damage.
 */
using UnityEngine;

public class StarProjectileController : MonoBehaviour
{
    public float atkLow;
    public float atkHigh;
    float atk;
    public float spd;
    Rigidbody2D bod;
    GameController cont;
    Vector3 startSize;
    PlayerController player;
    public bool sizeIncrease;
    WeaponController weapons;
    public float rotSpdLow;
    public float rotSpdHigh;
    float rotSpd;

    private void Awake()
    {
        weapons = FindObjectOfType<WeaponController>();
        cont = FindObjectOfType<GameController>();
        bod = GetComponent<Rigidbody2D>();
        player = FindObjectOfType<PlayerController>();
        startSize = transform.localScale;
    }

    void OnEnable()
    {
        // Adds half the player's scale, so a start scale of (1,1,1) and player scale (2,2,2) give
        // (2,2,2).
        transform.localScale = startSize + player.transform.localScale / 2f;
        atk = Random.Range(atkLow, atkHigh);
        Invoke("Disable", 2f);
        bod.AddForce(transform.up * spd);
        rotSpd = Random.Range(rotSpdLow, rotSpdHigh);
    }

    private void Update()
    {
        // When set, this replaces the enable-time scale with a fixed 15 every frame.
        if (sizeIncrease)
            transform.localScale = new Vector3(15f, 15f, 15f);
        transform.Rotate(0f, 0f, rotSpd * Time.deltaTime);
    }

    void OnDisable()
    {
        // Drops the pending Disable call so an early deactivation leaves no timer behind.
        CancelInvoke();
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }

    float dmg = 0f;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            // With critChance 0.2, roughly one hit in five is tripled.
            if (Random.value < weapons.critChance)
            {
                dmg = atk * 3f;
            }
            else dmg = atk;
            HitObjController hitObject = cont.GetHitObj().GetComponent<HitObjController>();
            hitObject.transform.position = transform.position + new Vector3(Random.Range(-0.3f, 0.3f), 0f, 0f);
            // The crit flag comes from tripled positive damage exceeding atk.
            hitObject.SetText(Mathf.RoundToInt(dmg), (dmg > atk));
            hitObject.gameObject.SetActive(true);
            collision.GetComponent<EnemyController>().TakeDamage(dmg);
        }
    }
}
