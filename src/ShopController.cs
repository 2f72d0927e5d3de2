/*
 * Runs the shop, where purchases are paid for with player health. Each Buy method checks that the
 * player has strictly more health than the cost. It then applies its effect, charges through
 * PlayerController.BuyFromShop, disables its own button and shows a message through
 * PlayWeaponUnlock. Weapon purchases set entries of WeaponController.unlockedWeapons, which the
 * weapon wheel buttons read. Awake finds the player and weapon controllers by type, so the scene
 * needs one of each.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    WeaponController weapons;
    PlayerController player;
    /// <summary>
    /// The Buy methods index this array from 0 to 11, so it needs at least twelve buttons in that
    /// order.
    /// </summary>
    public Button[] buttons;
    RectTransform img;

    public GameObject shield;
    public GameObject defenderBullet;
    public GameObject defenderLaser;
    public GameObject defenderRocket;

    public Text weapsText;
    Animator anim;
    /// <summary>
    /// Entry n here is the wheel slot for unlockedWeapons[n + 1], one lower than the weapon index.
    /// </summary>
    public Image[] wheelImages;

    private void Awake()
    {
        weapons = FindObjectOfType<WeaponController>();
        player = FindObjectOfType<PlayerController>();
        img = GetComponent<RectTransform>();
        anim = weapsText.GetComponent<Animator>();
    }

    /// <summary>
    /// The unlock flag only picks the animation. WeaponWheelButtonController passes false to show
    /// its locked message.
    /// </summary>
    public void PlayWeaponUnlock(string str, bool unlock = true)
    {
        weapsText.text = str;
        if (unlock)
            anim.Play("fadeUnlock");
        else
            anim.Play("fadeLock");
    }

    public void BuyShield(float cost)
    {
        // The comparison is strict: with 50 health, a cost of 50 is refused, so this check never
        // lets a purchase take health to zero. The shield can only be bought while its object is
        // inactive.
        if (player.health > cost && !shield.activeInHierarchy)
        {
            buttons[0].interactable = false;
            player.BuyFromShop(cost);
            shield.SetActive(true);
            PlayWeaponUnlock("Unlocked shield!");
        }
    }

    public void BuyDouble(float cost)
    {
        // Index 1 is weaponTypes.doub. Turning its wheel image white marks the slot as available.
        if (player.health > cost && !weapons.unlockedWeapons[1])
        {
            weapons.unlockedWeapons[1] = true;
            wheelImages[0].color = Color.white;
            player.BuyFromShop(cost);
            buttons[1].interactable = false;
            PlayWeaponUnlock("Unlocked Dual Cannon!");
        }
    }

    public void BuyTriple(float cost)
    {
        if (player.health > cost && !weapons.unlockedWeapons[2])
        {
            weapons.unlockedWeapons[2] = true;
            wheelImages[1].color = Color.white;
            player.BuyFromShop(cost);
            buttons[2].interactable = false;
            PlayWeaponUnlock("Unlocked Triple Cannon!");
        }
    }

    public void BuyLaser(float cost)
    {
        if (player.health > cost && !weapons.unlockedWeapons[3])
        {
            weapons.unlockedWeapons[3] = true;
            wheelImages[2].color = Color.white;
            player.BuyFromShop(cost);
            buttons[3].interactable = false;
            PlayWeaponUnlock("Unlocked Laser Cannon!");
        }
    }

    public void BuyRocket(float cost)
    {
        if (player.health > cost && !weapons.unlockedWeapons[4])
        {
            weapons.unlockedWeapons[4] = true;
            wheelImages[3].color = Color.white;
            player.BuyFromShop(cost);
            buttons[4].interactable = false;
            PlayWeaponUnlock("Unlocked Rocket Cannon!");
        }
    }

    public void BuyGatling(float cost)
    {
        if (player.health > cost && !weapons.unlockedWeapons[5])
        {
            weapons.unlockedWeapons[5] = true;
            wheelImages[4].color = Color.white;
            player.BuyFromShop(cost);
            buttons[5].interactable = false;
            PlayWeaponUnlock("Unlocked Gatling Cannon!");
        }
    }

    public void BuySniper(float cost)
    {
        if (player.health > cost && !weapons.unlockedWeapons[6])
        {
            weapons.unlockedWeapons[6] = true;
            wheelImages[5].color = Color.white;
            player.BuyFromShop(cost);
            buttons[6].interactable = false;
            PlayWeaponUnlock("Unlocked Sniper Cannon!");
        }
    }

    public void BuyCritUp(float cost)
    {
        if (player.health > cost)
        {
            // There is no owned check here; only the disabled button stops a repeat purchase. Each
            // purchase adds 0.1 to critChance, taking the default from 0.1 to 0.2.
            weapons.critChance += 0.1f;
            player.BuyFromShop(cost);
            buttons[7].interactable = false;
            PlayWeaponUnlock("Unlocked crit up!");
        }
    }

    public void BuyDefenderBullet(float cost)
    {
        if (player.health > cost)
        {
            // The defender purchases have no owned check either. They activate an object set up in
            // the scene and rely on the disabled button.
            defenderBullet.SetActive(true);
            player.BuyFromShop(cost);
            buttons[8].interactable = false;
            PlayWeaponUnlock("Unlocked Bullet Defender!");
        }
    }
    public void BuyDefenderLaser(float cost)
    {
        if (player.health > cost)
        {
            defenderLaser.SetActive(true);
            player.BuyFromShop(cost);
            buttons[9].interactable = false;
            PlayWeaponUnlock("Unlocked Laser Defender!");
        }
    }

    public void BuyDefenderRocket(float cost)
    {
        if (player.health > cost)
        {
            defenderRocket.SetActive(true);
            player.BuyFromShop(cost);
            buttons[10].interactable = false;
            PlayWeaponUnlock("Unlocked Rocket Defender!");
        }
    }

    public void BuyDefenseBoost(float cost)
    {
        if (player.health > cost)
        {
            // This assigns a fixed value rather than adding one. Through TakeDamage, every hit of
            // 5 or less then costs 1 health.
            player.defense = 5f;
            player.BuyFromShop(cost);
            buttons[11].interactable = false;
            PlayWeaponUnlock("Unlocked defense boost!");
        }
    }
}
