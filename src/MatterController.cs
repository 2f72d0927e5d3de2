/*
 * A pickup that moves straight toward the player at spd units per second. On touching a collider
 * tagged Player, it credits matterAmt to the player and deactivates so the pool can reuse it.
 */
using UnityEngine;

public class MatterController : MonoBehaviour
{
    PlayerController player;
    public float spd;
    public float matterAmt;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, player.transform.position, spd * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            Die();
        }
    }

    void Die()
    {
        player.AddMatter(matterAmt);
        gameObject.SetActive(false);
    }
}
