/*
 * Handles one weapon wheel button. Confirm stores its weapon index as the pending wheel choice if
 * that weapon is unlocked, to be applied when Q is released. Otherwise it shows a locked message
 * through the shop.
 */
using UnityEngine;

public class WeaponWheelButtonController : MonoBehaviour
{
    public int weaponToSwitchTo;
    WeaponController weapons;
    public ShopController shop;

    private void Awake()
    {
        weapons = FindObjectOfType<WeaponController>();
        shop = FindObjectOfType<ShopController>();
    }

    public void Confirm()
    {
        if (weapons.unlockedWeapons[weaponToSwitchTo])
        {
            weapons.weaponWheelSelected = weaponToSwitchTo;
        }
        else
        {
            shop.PlayWeaponUnlock("Weapon locked!", false);
        }
    }
}
