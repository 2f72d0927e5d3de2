/*
 * Aims the player's turret at the mouse, fires the selected weapon type and runs the weapon wheel
 * and time slowdown. Update drives everything each frame. It aims, or spins while confused, and
 * counts down the shared cooldown `cools`, which gates all firing and the reload wheel. It fires
 * hold weapons while the button is held and release weapons on button release, and applies a wheel
 * choice when Q is released. Bullets, rockets and muzzle flashes come from pools that hand back an
 * inactive object or instantiate a new one. Other scripts write unlockedWeapons,
 * weaponWheelSelected and critChance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponController : MonoBehaviour
{
    public float lerpSpd;
    /// <summary>
    /// The enum order matches the indices of unlockedWeapons, the value stored in
    /// weaponWheelSelected and the Animator's "curWeapon" integer, so reordering it breaks all
    /// three.
    /// </summary>
    public enum weaponTypes { def, doub, trip, laser, rocket, gatling, sniper, star}
    public weaponTypes curType;
    public GameObject bullet, rocket, star;
    public GameObject[] spawns;
    SpriteRenderer rend;
    /// <summary>
    /// This is the shared cooldown in seconds. Every shot sets it, and firing is only allowed once
    /// it reaches zero or below.
    /// </summary>
    float cools = 0;
    /// <summary>
    /// -1 means no wheel choice is pending. Any other value is applied as a weaponTypes value when
    /// Q is released.
    /// </summary>
    public int weaponWheelSelected = -1;

    public LaserController laser1;
    public SniperController sniper;
    public LineRenderer laserSight;
    public float gatCoolLength;
    /// <summary>
    /// This is the gatling spin-up time. It grows while the button is held with no cooldown and
    /// decays once the button is released.
    /// </summary>
    private float gatCools;
    public bool[] unlockedWeapons;

    [SerializeField] private float defCools, doubCools, tripCools, rocketCools, gatlingCools, starCools, rodCools;
    public float starChargeTime, rodChargeTime;
    float curStarChargeTime, curRodChargeTime;

    public GameObject weaponWheel;
    float wheelCools = 0;
    public float timeLerp;
    bool wheelIsOpen;

    public Image reloadWheel;
    public bool canConfuse;
    /// <summary>
    /// While this is above zero the turret spins at rotSpd instead of aiming. Update clamps it to
    /// 0..5.
    /// </summary>
    public float confusedCools = 0f;
    public float rotSpd;

    Animator anim;

    public float origRot;
    public bool increaseSize = false;

    public float critChance = 0.1f;

    public GameObject muzzleFlash;
    public List<GameObject> flashes;

    public List<GameObject> bulletList;
    public List<GameObject> rocketList;
    public List<GameObject> starList;

    public GameObject lightningRod;

    public AudioSource src;
    public AudioClip bulletClip, laserClip, starClip, starChargeClip, rodClip, rodChargeClip, sniperClip;
    public Animator treadAnim;
    public bool isRotating;
    public GameObject shop;

    private void Awake()
    {
        anim = GetComponentInChildren<Animator>();
        rend = GetComponent<SpriteRenderer>();
        src = GetComponent<AudioSource>();
        // Prewarms 20 muzzle flashes so the first shots need no new instances.
        for (int i = 0; i < 20; i++)
        {
            GameObject f = Instantiate(muzzleFlash, transform.position, Quaternion.identity);
            flashes.Add(f);
            f.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the first inactive pooled bullet. If there is none, it creates one, stores it and
    /// returns it inactive, so callers position it before activating it. The pool grows without a
    /// limit.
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

        GameObject g = Instantiate(bullet, transform.position, Quaternion.identity);
        bulletList.Add(g);
        g.SetActive(false); 
        return g;
    }
    public GameObject GetRocketObj()
    {
        for (int i = 0; i < rocketList.Count; i++)
        {
            if (!rocketList[i].activeInHierarchy)
            {
                return rocketList[i];
            }
        }

        GameObject g = Instantiate(rocket, transform.position, Quaternion.identity);
        rocketList.Add(g);
        g.SetActive(false);
        return g;
    }

    public GameObject GetFlashObj()
    {
        for (int i = 0; i < flashes.Count; i++)
        {
            if (!flashes[i].activeInHierarchy)
            {
                return flashes[i];
            }
        }

        GameObject g = Instantiate(muzzleFlash, transform.position, Quaternion.identity);
        flashes.Add(g);
        g.SetActive(false);
        return g;
    }

    Quaternion targetRot;
    Vector3 mousesPos;
    void ResetConfuse()
    {
        canConfuse = true;
    }

    private void Update()
    {
        confusedCools = Mathf.Clamp(confusedCools, 0, 5);

        // Above 4 seconds of confusion, canConfuse is held false until the confusion has fully run
        // out.
        if (confusedCools > 4)
        {
            canConfuse = false;
            // Resets queued before the confusion would lift the lockout early.
            CancelInvoke("ResetConfuse");
        }

        if(confusedCools <= 0)
        {         
            // This is queued on every unconfused frame, so canConfuse turns true about one scaled
            // second after confusion ends. At timeScale 0.1 that is about ten real seconds.
            Invoke("ResetConfuse", 1F); 

            Vector3 difference = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
            // Atan2 measures the angle from the +x axis; subtracting 90 turns it so the sprite's
            // up axis faces the cursor. A cursor straight to the right gives 0 − 90, so rotZ is
            // origRot − 90.
            float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg - 90 + origRot;
            transform.rotation = Quaternion.Lerp(transform.rotation,
                                         Quaternion.AngleAxis(rotZ, Vector3.forward),
                                         Time.deltaTime * lerpSpd);
            targetRot = Quaternion.Euler(0f, 0f, rotZ);
            // The turret counts as rotating while it is more than 0.25 degrees from the aim angle.
            isRotating = Quaternion.Angle(targetRot, transform.rotation) >= 0.25f;
        } else
        {
            transform.Rotate(0f, 0f, rotSpd * Time.deltaTime);
        }

        // The reload wheel fills before the cooldown is reduced, so it shows progress only while a
        // cooldown is running.
        if (cools > 0)
        {
            FillReloadWheel();
            reloadWheel.gameObject.SetActive(true);
            cools -= Time.deltaTime;
        }
        else
        {
            reloadWheel.fillAmount = 0;
            reloadWheel.gameObject.SetActive(false);
        }
        if (confusedCools > 0)
            confusedCools -= Time.deltaTime;

        if (curType == weaponTypes.sniper)
        {
            laserSight.enabled = true;
        }
        else
            laserSight.enabled = false;

        // Hold weapons fire again each time the cooldown expires while the button stays down.
        // Laser and sniper do nothing here and fire on release instead.
        if (Input.GetMouseButton(0) && cools <= 0)
        {
            switch (curType)
            {
                case weaponTypes.def:
                    ShootDefault();
                    break;
                case weaponTypes.doub:
                    ShootDouble();
                    break;
                case weaponTypes.trip:
                    ShootTriple();
                    break;
                case weaponTypes.laser:
                    break;
                case weaponTypes.rocket:
                    ShootRocket();
                    break;
                case weaponTypes.gatling:
                    // Spin-up only builds while the button is held and the cooldown has expired.
                    // Once the gatling fires, each shot resets the cooldown and pauses the
                    // build-up.
                    gatCools += Time.deltaTime;
                    ShootGatling();
                    break;
                case weaponTypes.sniper:
                    break;
                case weaponTypes.star:
                    ChargeStar();
                    break;
            }
        }

        if (Input.GetMouseButtonUp(0) && cools <= 0)
        {
            switch (curType)
            {
                case weaponTypes.def:
                    break;
                case weaponTypes.doub:
                    break;
                case weaponTypes.trip:
                    break;
                case weaponTypes.laser:
                    ShootLaser();
                    break;
                case weaponTypes.rocket:
                    break;
                case weaponTypes.gatling:
                    break;
                case weaponTypes.sniper:
                    ShootSniper();
                    break;
                case weaponTypes.star:
                    ShootStar();
                    break;
            }
        }

        if (!Input.GetMouseButton(0) && curType == weaponTypes.gatling)
        {
            // Releasing the button lets spin-up drain at real-frame rate, and it never drops below
            // zero.
            gatCools = Mathf.Max(0f, gatCools - Time.deltaTime);
            reloadWheel.fillAmount = 0;
        }

        // Time drifts back toward normal only while neither the wheel nor the shop is open. The
        // 0.1 assignments further down run later in the same frame and override this.
        if (!wheelIsOpen && !shop.activeInHierarchy)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, timeLerp * Time.deltaTime);
        }

        // Q has to be held for more than 0.5 seconds before the wheel opens. A shorter tap still
        // clears the timer and applies any pending choice on release.
        if (Input.GetKey(KeyCode.Q))
        {
            wheelCools += Time.deltaTime;
        }
        if (Input.GetKeyUp(KeyCode.Q))
        {
            wheelIsOpen = false;
            weaponWheel.SetActive(false);
            wheelCools = 0;
            if (weaponWheelSelected > -1)
            {
                curType = (weaponTypes)weaponWheelSelected;
                weaponWheelSelected = -1;
            }
        }

        if(shop.activeInHierarchy)
        {
            Time.timeScale = 0.1f;
        }

        if (wheelCools > 0.5f)
        {
            wheelIsOpen = true;
            Time.timeScale = 0.1f;
        }
        if (wheelIsOpen)
        {
            weaponWheel.SetActive(true);
        }
        anim.SetInteger("curWeapon", (int)curType);
    }

    /// <summary>
    /// The float comes from UI events and is cast by truncation, so 2 or 2.7 both select trip.
    /// </summary>
    public void SwitchWeapon(float num)
    {
        curType = (weaponTypes)num;
    }

    /// <summary>
    /// The fill grows at 1/cooldown per second, so it is full just as the cooldown ends. For
    /// example, defCools 0.5 fills at 2 per second. Gatling and star set their own fill elsewhere.
    /// </summary>
    public void FillReloadWheel()
    {
        
        switch (curType)
        {
            case weaponTypes.def:
                reloadWheel.color = Color.yellow;
                reloadWheel.fillAmount += (1 / defCools) * Time.deltaTime;
                break;
            case weaponTypes.doub:
                reloadWheel.color = Color.yellow;
                reloadWheel.fillAmount += (1 / doubCools) * Time.deltaTime;
                break;
            case weaponTypes.trip:
                reloadWheel.color = Color.yellow;
                reloadWheel.fillAmount += (1 / tripCools) * Time.deltaTime;
                break;
            case weaponTypes.laser:
                reloadWheel.color = Color.yellow;
                reloadWheel.fillAmount += (1 / laser1.laserCooldown) * Time.deltaTime;
                break;
            case weaponTypes.rocket:
                reloadWheel.color = Color.yellow;
                reloadWheel.fillAmount += (1 / rocketCools) * Time.deltaTime;
                break;
            case weaponTypes.gatling:
                break;
            case weaponTypes.sniper:
                reloadWheel.color = Color.yellow;
                reloadWheel.fillAmount += (1 / sniper.laserCooldown) * Time.deltaTime;
                break;
            case weaponTypes.star:
                break;
        }
    }

    public void UnlockStar()
    {
        unlockedWeapons[7] = true;
    }

    public void ShootDefault()
    {
        GameObject g = GetFlashObj();
        g.transform.position = spawns[0].transform.position;
        g.SetActive(true);
        reloadWheel.fillAmount = 0;
        // Adds 180 degrees when the sprite is flipped vertically. The random spread is within ±5
        // degrees.
        float flip = rend.flipY ? 180 : 0;
        float spread = Random.Range(-5f, 5f);
        GameObject b = GetBulletObj();
        b.transform.position = spawns[0].transform.position;
        b.transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, flip + spread);
        if (increaseSize)
            b.GetComponent<BulletController>().sizeIncrease = true;
        b.SetActive(true);
        cools = defCools;
        src.PlayOneShot(bulletClip);
    }

    public void ShootDouble()
    {
        reloadWheel.fillAmount = 0;
        // Both barrels share one spread roll, so the pair flies parallel from spawns 1 and 2.
        float spread = Random.Range(-5f, 5f);

        for (int i = 0; i < 2; i++)
        {
            GameObject g = GetFlashObj();
            g.transform.position = spawns[1 + i].transform.position;
            g.SetActive(true);
            float flip = rend.flipY ? 180 : 0;
            GameObject b = GetBulletObj();
            b.transform.position = spawns[1 + i].transform.position;
            b.transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, flip + spread);
            if (increaseSize)
                b.GetComponent<BulletController>().sizeIncrease = true;
            b.SetActive(true);
            src.PlayOneShot(bulletClip);
        }
        cools = doubCools;
    }

    public void ShootTriple()
    {
        reloadWheel.fillAmount = 0;
        for (int i = 0; i < 3; i++)
        {
            GameObject g = GetFlashObj();
            g.transform.position = spawns[3 + i].transform.position;
            g.SetActive(true);
            float flip = rend.flipY ? 180 : 0;
            GameObject b = GetBulletObj();
            b.transform.position = spawns[3 + i].transform.position;
            // The triple shot uses spawns 3, 4 and 5 at fixed offsets of −10, 0 and +10 degrees,
            // with no flip or random spread.
            b.transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, -10 + (i * 10));
            if (increaseSize)
                b.GetComponent<BulletController>().sizeIncrease = true;
            b.SetActive(true);
            src.PlayOneShot(bulletClip);
        }

        cools = tripCools;
    }

    public void ShootLaser()
    {
        reloadWheel.fillAmount = 0;
        laser1.StartLaserCoroutine();
        if(increaseSize)
        {
            laser1.sizeIncrease = true;
        }
        cools = laser1.laserCooldown;
        src.PlayOneShot(laserClip);
    }

    public void ShootRocket()
    {
        GameObject g = GetFlashObj();
        g.transform.position = spawns[0].transform.position;
        g.SetActive(true);
        reloadWheel.fillAmount = 0;
        GameObject r = GetRocketObj();
        r.transform.position = spawns[0].transform.position;
        r.transform.rotation = transform.rotation;
        if (increaseSize)
            r.GetComponent<RocketController>().sizeIncrease = true;
        r.SetActive(true);
        cools = rocketCools;
    }

    public void ShootGatling()
    {
        reloadWheel.gameObject.SetActive(true);
        reloadWheel.color = Color.red;
        // The red fill shows spin-up. Bullets start once gatCools passes gatCoolLength; with
        // gatCoolLength 1, firing begins after roughly one second of holding.
        reloadWheel.fillAmount = gatCools / gatCoolLength;
        if (gatCools > gatCoolLength)
        {
            GameObject g = GetFlashObj();
            g.transform.position = spawns[0].transform.position;
            g.SetActive(true);
            float flip = rend.flipY ? 180 : 0;
            float spread = Random.Range(-12.5f, 12.5f);
            GameObject b = GetBulletObj();
            b.transform.position = spawns[0].transform.position;
            b.transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, flip + spread);
            if (increaseSize)
                b.GetComponent<BulletController>().sizeIncrease = true;
            b.SetActive(true);
            cools = gatlingCools;
            src.PlayOneShot(bulletClip);
        }
    }

    public void ShootSniper()
    {
        GameObject g = GetFlashObj();
        g.transform.position = spawns[0].transform.position;
        g.SetActive(true);
        reloadWheel.fillAmount = 0;
        sniper.StartLaserCoroutine();
        if (increaseSize)
        {
            sniper.sizeIncrease = true;
        }
        cools = sniper.laserCooldown;
        src.PlayOneShot(sniperClip);
    }

    public void ChargeStar()
    {
        reloadWheel.gameObject.SetActive(true);
        reloadWheel.color = Color.red;
        // The fill is set before the increment, so it trails the true charge by one frame.
        reloadWheel.fillAmount = curStarChargeTime / starChargeTime;       
        curStarChargeTime += Time.deltaTime;
    }

    public void ShootStar()
    {
        // Releasing before full charge fires nothing, but the charge is still reset below.
        if(curStarChargeTime >= starChargeTime)
        {
            src.PlayOneShot(starClip);
            float spread = Random.Range(-12.5f, 12.5f);
            Instantiate(star, spawns[0].transform.position, (transform.rotation * Quaternion.Euler(0f, 0f, spread)));
        }
        curStarChargeTime = 0;
    }

    public void ShootRod()
    {
        // This uses the same charge-then-release rule as ShootStar, with the rod charge reset
        // whether or not the rod activates.
        if (curRodChargeTime >= rodChargeTime)
        {
            lightningRod.SetActive(true);
        }
        curRodChargeTime = 0;
    }
}
