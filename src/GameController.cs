/*
 * Keeps pools of reusable objects: hit numbers, matter pickups, explosions and broken pots. Each
 * Get method returns the first inactive instance in its list, or else instantiates one, adds it
 * and returns it inactive, so the caller must position and activate it. The class also runs the
 * cheat console. Update opens it from a key combination (or the backquote key in the editor), and
 * GetInputForCheats matches the typed text and applies the effect to the player, weapons, current
 * wave enemies or screen effect. Update also copies the shop and end-of-game state into the UI
 * every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Picturesque.Darkbringer;
using TMPro;

public class GameController : MonoBehaviour
{
    public bool canSpawnBackup = true, demo = false; //some things are disabled for showcase purposes to not break the game
    /// <summary>
    /// WaveController sets this when the wave limit is reached, and Update mirrors it onto the
    /// gameEnd panel every frame.
    /// </summary>
    public bool end;
    PlayerController player;
    WeaponController weapons;
    WaveController waves;
    public GameObject shop;
    public Text shopButtonText;
    public MatterController matterTest;
    public GameObject hitObj;
    public List<GameObject> hitList;
    public int hitObjAmt;
    public GameObject cheats;
    public List<string> cheatCodes;
    public InputField inputs;
    public Animator cheatAnim;
    DarkbringerEffect darkbringer;
    public GameObject[] droneBackup;
    public GameObject droneToFollow;

    public float radius;
    public MatterController matterLow;
    public MatterController matterMed;
    public MatterController matterHigh;
    public List<MatterController> matterList;

    public ExplosionController explosion;
    public List<GameObject> explosionList;

    public GameObject brokenPot;
    public List<GameObject> brokenPotList;

    public GameObject gameEnd;

    public Text weapsText;
    private Animator anim;

    public Image starImage;
    public Image[] images;

    /// <summary>
    /// Shows str on the weapon banner and fades it in with "fadeUnlock" or "fadeLock".
    /// RadialMenuController passes false when the player picks a locked weapon.
    /// </summary>
    public void PlayWeaponUnlock(string str, bool unlock = true)
    {
        weapsText.text = str;
        if (unlock)
            anim.Play("fadeUnlock");
        else
            anim.Play("fadeLock");
    }
    void Awake()
    {
        darkbringer = FindObjectOfType<DarkbringerEffect>();
        player = FindObjectOfType<PlayerController>();
        weapons = FindObjectOfType<WeaponController>();
        waves = FindObjectOfType<WaveController>();
        // PlayWeaponUnlock depends on this, so weapsText must carry an Animator.
        anim = weapsText.GetComponent<Animator>();

        // Prewarms the hit-number pool with hitObjAmt inactive copies, so early hits reuse them
        // instead of instantiating.
        for(int i = 0; i < hitObjAmt; i++)
        {
            GameObject obj = Instantiate(hitObj, transform.position, Quaternion.identity);
            hitList.Add(obj);
            obj.SetActive(false);
        }

        // The list is rebuilt here, which discards any inspector entries. Entries must be
        // lowercase, because the typed text is lowered before it is matched.
        cheatCodes = new List<string>();
        cheatCodes.Add("matter");
        cheatCodes.Add("kill");
        cheatCodes.Add("biggerbullets");
        cheatCodes.Add("unlockall");
        cheatCodes.Add("gameboy");
        cheatCodes.Add("backup");
        cheatCodes.Add("easymode");
    }
    public void OpenShop()
    {
        shop.SetActive(!shop.activeInHierarchy);
    }
    void Update()
    {

        if(Application.isEditor)
        {
            if(Input.GetMouseButton(1))
            {
                // In the editor, holding the right mouse button spawns a new matterTest pickup at
                // the cursor on every frame it is held, bypassing the pool.
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Instantiate(matterTest.gameObject, mousePos, Quaternion.identity);
            }
            if(Input.GetKeyDown(KeyCode.BackQuote))
            {
                cheats.SetActive(!cheats.activeInHierarchy);
                inputs.Select();
            }
        }
        // Holding C, O, L and E together always opens the console rather than toggling it, unlike
        // the backquote key.
        if(Input.GetKey(KeyCode.C) && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.L) && Input.GetKey(KeyCode.E))
        {
            cheats.SetActive(true);
            inputs.Select();
        }
        shopButtonText.text = shop.activeInHierarchy ? "Exit shop" : "Open shop";
        gameEnd.SetActive(end);
    }
    public GameObject GetBrokenPot()
    {
        if(brokenPotList.Count > 0)
        {
            // Returns the first inactive pot. If every pot is in use, it falls through and grows
            // the pool by one.
            for(int i = 0; i < brokenPotList.Count; i++)
            {
                if(!brokenPotList[i].activeInHierarchy)
                {
                    return brokenPotList[i];
                }
            }
        }
        GameObject obj = Instantiate(brokenPot, transform.position, Quaternion.identity);
        brokenPotList.Add(obj);
        obj.SetActive(false);
        return obj;
    }
    /// <summary>
    /// Pooled pieces are reused only on an exact float match of matterAmt. A new piece comes from
    /// matterHigh or matterMed when amt equals their amount, and any other value gets a matterLow
    /// copy. For example, with a medium amount of 5, amt 5 yields a medium piece.
    /// </summary>
    public MatterController GetMatterObj(float amt)
    {
        for (int i = 0; i < matterList.Count; i++)
        {
            if (!matterList[i].gameObject.activeInHierarchy && matterList[i].matterAmt == amt)
            {
                return matterList[i];
            }
        }
        MatterController matter;
        if (amt == matterHigh.matterAmt)
        {
            matter = Instantiate(matterHigh, transform.position, Quaternion.identity);
            matterList.Add(matter);
            matter.gameObject.SetActive(false);
        }
        else if(amt == matterMed.matterAmt)
        {
            matter = Instantiate(matterMed, transform.position, Quaternion.identity);
            matterList.Add(matter);
            matter.gameObject.SetActive(false);
        }
        else
        {
            matter = Instantiate(matterLow, transform.position, Quaternion.identity);
            matterList.Add(matter);
            matter.gameObject.SetActive(false);
        }
        return matter;
    }
    /// <summary>
    /// Same first-inactive-or-grow scheme as the other pools. The prewarmed copies from Awake are
    /// found first.
    /// </summary>
    public GameObject GetHitObj()
    {
        for (int i = 0; i < hitList.Count; i++)
        {
            if (!hitList[i].activeInHierarchy)
            {
                return hitList[i];
            }
        }
        GameObject obj = Instantiate(hitObj, transform.position, Quaternion.identity);
        hitList.Add(obj);
        obj.SetActive(false);
        return obj;

    }

    /// <summary>
    /// The explosion pool stores plain GameObjects, although it is instantiated from the
    /// ExplosionController's object.
    /// </summary>
    public GameObject GetExplosionObj()
    {
        for (int i = 0; i < explosionList.Count; i++)
        {
            if (!explosionList[i].activeInHierarchy)
            {
                return explosionList[i];
            }
        }
        GameObject obj = Instantiate(explosion.gameObject, transform.position, Quaternion.identity);
        explosionList.Add(obj);
        obj.SetActive(false);
        return obj;

    }

    /// <summary>
    /// Does nothing at all in demo mode. The input is lowercased, so "MATTER" and "matter" both
    /// match, and text that is not in cheatCodes is left in the field untouched.
    /// </summary>
    public void GetInputForCheats()
    {
        if (!demo)
        {
            if (cheatCodes.Contains(inputs.text.ToLower()))
            {
                switch (inputs.text.ToLower())
                {
                    case "matter":
                        // Grants 100 matter through the player's own AddMatter, the same path
                        // pickups use.
                        player.AddMatter(100);
                        inputs.text = "";
                        cheatAnim.Play("CheatShow");
                        break;
                    case "kill":
                        // 999 damage is dealt to every enemy in the current wave's list.
                        foreach (EnemyController enemy in waves.thisWavesEnemyList)
                        {
                            enemy.TakeDamage(999);
                        }
                        inputs.text = "";
                        cheatAnim.Play("CheatShow");
                        break;
                    case "backup":
                        // When backup is disallowed, the field is still cleared and "CheatShow"
                        // still plays, with no drones enabled.
                        if (canSpawnBackup)
                        {
                            for (int i = 0; i < droneBackup.Length; i++)
                            {
                                droneBackup[i].SetActive(true);
                            }
                        }
                        inputs.text = "";
                        cheatAnim.Play("CheatShow");
                        break;
                    case "easymode":
                        player.invincible = true;
                        inputs.text = "";
                        cheatAnim.Play("CheatShow");
                        break;
                    case "biggerbullets":
                        weapons.increaseSize = true;
                        inputs.text = "";
                        cheatAnim.Play("CheatShow");
                        break;
                    case "gameboy":
                        // Flips the effect: it becomes enabled exactly when it is not currently
                        // active and enabled.
                        darkbringer.enabled = !darkbringer.isActiveAndEnabled;
                        inputs.text = "";
                        cheatAnim.Play("CheatShow");
                        break;
                    case "unlockall":
                        // images[i] stands for weapon slot i + 1, skipping slot 0, so
                        // unlockedWeapons needs at least images.Length + 1 entries. With six
                        // images this unlocks slots 1 to 6, and slot 7 is then set separately with
                        // starImage. Unlike the other cheats, this one leaves the input text in
                        // place and uses the weapon banner instead of "CheatShow".
                        for (int i = 0; i < images.Length; i++)
                        {
                            weapons.unlockedWeapons[i + 1] = true;
                            images[i].color = Color.white;
                        }
                        weapons.unlockedWeapons[7] = true;
                        starImage.color = Color.white;
                        PlayWeaponUnlock("Unlocked all weapons!");
                        break;
                }
            }
        }
    }

    public void ReloadLevel()
    {
        // Reloading the active scene by name restarts every controller, including the wave counter
        // and pools.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
