/*
 * Caches the player and its own Rigidbody2D on wake. On each enable, it measures the angle in
 * degrees from itself to the player, minus 90.
 */
using UnityEngine;

public class TelescopeController : MonoBehaviour
{
    PlayerController player;
    public float spd;
    Rigidbody2D bod;
    public float rotSpd;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        bod = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        Vector3 relativePos = player.transform.position - transform.position;
        float angle = Mathf.Atan2(relativePos.y, relativePos.x) * Mathf.Rad2Deg - 90;
    }

    void Update()
    {

    }
}
