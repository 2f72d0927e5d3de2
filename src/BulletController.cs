using UnityEngine;

/// <summary>
/// Pooled bullet of the cannon and the bullet defender: it flies along its up direction, damages
/// the enemy or breaks the pot it touches, and switches itself off on a hit or after two seconds.
/// </summary>
public class BulletController : MonoBehaviour
{
    public float atk;
    public float spd;
    public bool sizeIncrease;
    Rigidbody2D bod;
    GameController cont;
    WeaponController weapons;
    Vector3 startSize;
    float dmg;

    private void Awake()
    {
        weapons = FindObjectOfType<WeaponController>();
        cont = FindObjectOfType<GameController>();
        bod = GetComponent<Rigidbody2D>();
        startSize = transform.localScale;
    }

    private void OnEnable()
    {
        // Velocity is set rather than pushed, so a reused bullet does not keep its last flight.
        bod.velocity = transform.up * spd;
        Invoke("Disable", 2f);
    }

    private void Update()
    {
        if (sizeIncrease)
            transform.localScale = startSize * 2f;
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            dmg = Random.value < weapons.critChance ? atk * 3f : atk;
            HitObjController hitObject = cont.GetHitObj().GetComponent<HitObjController>();
            hitObject.transform.position = transform.position + new Vector3(Random.Range(-0.3f, 0.3f), 0f, 0f);
            hitObject.SetText(Mathf.RoundToInt(dmg), dmg > atk);
            hitObject.gameObject.SetActive(true);
            collision.GetComponent<EnemyController>().TakeDamage(dmg);
            Disable();
        }
        else if (collision.CompareTag("Pot"))
        {
            collision.gameObject.SetActive(false);
            Disable();
        }
    }
}
