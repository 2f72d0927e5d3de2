/*
 * Keeps a shield circling the player that absorbs damage and regains one point every timeToHeal
 * seconds. It hides itself and its collider while health is at or below zero. TakeDamage restarts
 * the heal timer, so healing waits until timeToHeal has passed since the last hit.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour
{
    PlayerController player;
    public float orbitSpd;
    public float maxHealth;
    public float health;

    SpriteRenderer rend;
    Collider2D col;
    Animator anim;
    public float lerpSpd = 15;
    float healCools;
    public float timeToHeal = 1;

    private void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        col = GetComponent<Collider2D>();
        rend = GetComponent<SpriteRenderer>();
        health = maxHealth;
    }

    private void Update()
    {
        transform.RotateAround(player.transform.position, Vector3.forward, orbitSpd * Time.deltaTime);
        
        if (healCools > 0)
            healCools -= Time.deltaTime;

        if(health < maxHealth && healCools <= 0)
        {
            health++;
            healCools = timeToHeal;

            // The shield reappears once healing lifts health above zero: from -0.5, one heal gives
            // 0.5 and restores the sprite and collider.
            if (health > 0)
            {
                rend.enabled = true;
                col.enabled = true;
            }
        }

        if(health <= 0)
        {
            rend.enabled = false;
            col.enabled = false;
        }
    }

    public void TakeDamage(float amt)
    {
        health -= amt;
        healCools = timeToHeal;
    }
}
