using UnityEngine;

/// <summary>
/// Shot of the fighter, the sheriff and the senor: pushed along its up direction, it costs the
/// player atk or the shield one point, and ends on that hit or after two seconds.
/// </summary>
public class EnemyBulletController : MonoBehaviour
{
    public float atk;
    public float spd;
    private Rigidbody2D bod;

    private void Awake()
    {
        bod = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        Invoke("Disable", 2f);
        bod.AddForce(transform.up * spd);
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
        if (collision.CompareTag("Player"))
        {
            collision.GetComponent<PlayerController>().TakeDamage(atk);
            Disable();
        }
        else if (collision.CompareTag("Shield"))
        {
            collision.GetComponent<ShieldController>().TakeDamage(1);
            Disable();
        }
    }
}
