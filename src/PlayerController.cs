/*
 * Tracks the player's health ("matter"), which doubles as currency and as the ship's size. Damage,
 * shop purchases and pickups each change health, a target scale (startSize) and a target camera
 * orthographic size together. Update then eases the real scale, camera size and two fill bars
 * toward those targets every frame. When health reaches zero, Update runs a one-time death
 * sequence. Awake seeds the targets from the current scale and camera, so it must run before they
 * are used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float health, startHealth, maxHealth;
    public Image healthUI;
    public Image healthUI2;
    public Text moneyText;
    public float lerpSpd;
    public Vector3 startSize;
    public float sizeLerpSpd, sizeGain;
    public float camGain, camLerpSpd, camNewSize;
    CameraController camCon;

    public float defense;

    bool dead = false;
    public bool invincible = false;
    Animator anim;
    public AnimationClip deathClip;
    public GameObject gameoverUI, invincibleObj;

    AudioSource src;
    public AudioClip snd;

    private void Awake()
    {
        src = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        camCon = FindObjectOfType<CameraController>();
        health = startHealth;
        startSize = transform.localScale;
        camNewSize = Camera.main.orthographicSize;
    }

    void ActivateGameOverUI()
    {
        gameoverUI.SetActive(true);

    }

    private void Update()
    {
        // Clamping every frame keeps health within 0..maxHealth, so health pushed below zero by
        // BuyFromShop comes back into range on the next frame.
        health = Mathf.Clamp(health, 0, maxHealth);
        invincibleObj.SetActive(invincible);

        if (health <= 0)
        {
            // The dead flag makes the death sequence run once, and it also makes TakeDamage and
            // AddMatter ignore later calls.
            if (!dead)
            {
                // Invoke counts scaled time, and WeaponController can leave timeScale at 0.1.
                // Resetting it to 1 first makes the game-over UI appear after deathClip.length
                // seconds.
                Time.timeScale = 1f;
                Invoke("ActivateGameOverUI", deathClip.length);
                anim.Play("Explosion");
                dead = true;
                // Hides every child object of the player, leaving the explosion animation on the
                // root object.
                for (int x = 0; x < transform.childCount; x++)
                {
                    transform.GetChild(x).gameObject.SetActive(false);
                }
            }


        }

        // This threshold is fixed and does not follow maxHealth: 250 shows "Matter - 250", while
        // 999 or more shows "Max Matter".
        if (health < 999)
            moneyText.text = "Matter - " + health;
        else
            moneyText.text = "Max Matter";

        // The lerp factor is speed × deltaTime. With sizeLerpSpd 5 at 60 fps, each frame closes
        // about 8% of the remaining gap.
        transform.localScale = Vector3.Lerp(transform.localScale, startSize, sizeLerpSpd * Time.deltaTime);
        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, camNewSize, camLerpSpd * Time.deltaTime);

        // The bar's target is the health fraction, so 30 of 120 health gives a target fill of
        // 0.25.
        healthUI.fillAmount = Mathf.Lerp(healthUI.fillAmount, health / maxHealth, lerpSpd * Time.deltaTime);
        healthUI2.fillAmount = Mathf.Lerp(healthUI.fillAmount, health / maxHealth, lerpSpd * Time.deltaTime);

        // Colour is not eased: at 0.25 it sits a quarter of the way from red to green.
        healthUI.color = Color.Lerp(Color.red, Color.green, health / maxHealth);
        healthUI2.color = Color.Lerp(Color.red, Color.green, health / maxHealth);
    }

    public void TakeDamage(float amt)
    {
        if (!dead && !invincible)
        {
            // Damage at or below defense still costs matter: with defense 5, a hit of 3 or 5 costs
            // 1, and a hit of 8 costs 3.
            float amount = amt - defense;
            if (amount <= 0)
                amount = 1;
            if (health > 0)
            {
                src.PlayOneShot(snd);
                camCon.ScreenShake();
                health -= amount;
                // Each point of damage lowers the target x and y scale by sizeGain, leaving z
                // alone, and the camera target by camGain.
                startSize -= new Vector3(amount * sizeGain, amount * sizeGain, 0);
                camNewSize -= amount * camGain;
            }
            // Health does not go below zero; at 10 health a 6 hit leaves 4.
            if (health <= 0)
                health = 0;
        }
    }

    public void BuyFromShop(float cost)
    {
        // No dead, invincible or defense checks apply here. ShopController only calls this after
        // checking that health is greater than cost.
        health -= cost;
        camNewSize -= cost * camGain;
        startSize -= new Vector3(cost * sizeGain, cost * sizeGain, 0);
    }

    public void AddMatter(float amt)
    {
        if (!dead)
        {
            if (health < maxHealth)
            {
                // The gain is applied in full while health is below the cap. With maxHealth 100
                // and health 95, adding 10 grows size and camera by 10, and health is then cut
                // back to 100.
                health += amt;
                startSize += new Vector3(amt * sizeGain, amt * sizeGain, 0);
                camNewSize += amt * camGain;
            }
            // A gain that reaches the cap snaps health to maxHealth.
            if (health >= maxHealth)
                health = maxHealth;
        }

    }
}
