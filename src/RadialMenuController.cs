/*
 * Places the child entries evenly around a circle of radius, and Confirm switches to the chosen
 * weapon if it is slot 0 or unlocked, otherwise showing a "Weapon locked!" banner.
 */
using UnityEngine;
using UnityEngine.UI;
public class RadialMenuController : MonoBehaviour
{
    WeaponController weapons;
    GameController cont;
    public Image[] weaponImages;
    public float radius = 100f, offset = 0f;

    void Awake()
    {
        cont = FindObjectOfType<GameController>();
        weapons = FindObjectOfType<WeaponController>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            // The negative sign steps clockwise. With four children and offset 0, child 1 gets
            // -π/2 and sits straight below the centre.
            float angle = -i * 2f * Mathf.PI / transform.childCount;
            //place the menu entries around a circle
            transform.GetChild(i).localPosition = new Vector3(Mathf.Cos(offset + angle) * radius, Mathf.Sin(offset + angle) * radius, 0);
        }
    }

    public void Confirm(int toSwitch)
    {
        if (toSwitch == 0 || weapons.unlockedWeapons[toSwitch])
            weapons.SwitchWeapon(toSwitch);
        else
        {
            cont.PlayWeaponUnlock("Weapon locked!", false);
        }
    }
}
