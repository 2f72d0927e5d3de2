/*
 * Runs the enemy waves. StartWave launches PopulateWave, which picks the wave's enemy set and then
 * spawns random members of it at the screen edges every nextEnemyTime seconds, until their
 * spawnScore total reaches the wave's budget. The wave counter advances only after that. Update
 * starts the next wave whenever thisWavesEnemyList is empty, and it sends in the shooting star
 * when star posse kills reach a multiple of requiredStarPosseKills. Enemies are pooled in
 * allEnemies by GetEnemyObj and matched by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveController : MonoBehaviour
{
    public List<EnemyController> aseteroidEnemies;
    public List<EnemyController> satteliteEnemies;
    public List<EnemyController> posseEnemies;
    public List<EnemyController> alienEnemies;
    public List<EnemyController> everythingEnemies;

    public List<EnemyController> planetBossEnemies;
    public List<EnemyController> sunBossEnemy;
    public List<EnemyController> blackHoleBossEnemy;
    public float asteroidChance, satteliteChance, posseChance, alienChance;
    public float planetChance, sunChance, blackHoleChance;

    public List<EnemyController> currentWaveEnemies;

    public float nextEnemyTime;
    /// <summary>
    /// Scales the wave budget. With mod 5, wave 3 gets 3 * 5 + 5 = 20 points of spawnScore.
    /// </summary>
    public int mod;
    public int maxWaveScore, curWaveScore;
    public enum Waves { asteroids, posse, alien, everything}
    public Waves curWave;

    float camSize, horz;
    Vector3 spawn;
    /// <summary>
    /// reg bounds the random wave pick in PopulateWave: the int Range excludes reg + 1, so the
    /// default of 3 yields 0 to 3, one for each Waves value.
    /// </summary>
    public int reg = 3, boss = 15;
    [HideInInspector]
    public EnemyController toSpawn;

    /// <summary>
    /// Starts at 1 and rises only when a wave finishes spawning, which is why the display shows
    /// wave - 1.
    /// </summary>
    private int wave = 1; //use this to determine the end of the game
    public List<EnemyController> thisWavesEnemyList;
    EnemyController obj;
    public List<EnemyController> allEnemies;

    public GameObject[] buddies;

    GameController cont;
    public GameObject shootingStar;
    public int requiredStarPosseKills = 0;
    private bool canSpawnAllStar = false; //bool to allow you to unlock all weapons without (or with) backup
    public int starPosseKills = 0;
    WeaponController weapons;
    public Text waveText;
    void Awake()
    {
        weapons = FindObjectOfType<WeaponController>();

        cont = FindObjectOfType<GameController>();
        // Begins the first wave as soon as the controller wakes.
        StartWave();
    }
    public void StartWave()
    {
        
        // Once 24 waves have finished spawning, wave reaches 25 and the next call ends the game
        // instead of spawning.
        if (wave < 25)
        {
            // Stops a PopulateWave that is still spawning, so two never run alongside.
            StopAllCoroutines();
            StartCoroutine(PopulateWave());
        }
        else
            cont.end = true;
    }
    IEnumerator PopulateWave()
    {
        curWaveScore = 0;
        // Each wave's budget is one mod higher than the last: (wave + 1) * mod.
        maxWaveScore = wave * mod + mod;
        int randWave = Random.Range(0, reg+1);
        // The first three waves are fixed as asteroids, alien and posse (enum values 0, 2 and 1).
        // Random picks begin at wave 4.
        if (wave == 1)
            randWave = 0;
        if (wave == 2)
            randWave = 2;
        if (wave == 3)
            randWave = 1;
        curWave = (Waves)randWave;
        switch (curWave)
        {
            case Waves.asteroids:
                currentWaveEnemies = aseteroidEnemies;
                break;
            case Waves.alien:
                currentWaveEnemies = alienEnemies;
                break;
            case Waves.posse:
                currentWaveEnemies = posseEnemies;
                break;
            case Waves.everything:
                currentWaveEnemies = everythingEnemies;
                break;
            default:
                break;
        }

        // Folds this set into the everything set unless its first entry is already there, so that
        // wave grows to include earlier types. The check also stops the everything list from being
        // appended to itself. The chosen list must have at least one entry.
        if(!everythingEnemies.Contains(currentWaveEnemies[0]))
        {
            for(int i = 0; i < currentWaveEnemies.Count; i++)
            {
                everythingEnemies.Add(currentWaveEnemies[i]);
            }
        }

        // Each spawn adds its spawnScore, so the last spawn can overshoot the budget.
        while (curWaveScore < maxWaveScore)
        {
            SpawnEnemy();
            yield return new WaitForSeconds(nextEnemyTime);
        }
        // A PopulateWave cut short by StopAllCoroutines never reaches this, so an interrupted wave
        // does not count.
        wave++;


    }
    void Update()
    {
        // An empty enemy list starts the next wave every frame until something is added; from
        // wave 25 that ends the game instead.
        if(thisWavesEnemyList.Count == 0)
        {
            StartWave();
        }

        if(Application.isEditor)
        {
            if(Input.GetKeyDown(KeyCode.K))
            {
                foreach (EnemyController enemy in thisWavesEnemyList)
                {
                    enemy.TakeDamage(999);
                }
            }
        }
        // Shows the number of waves whose spawning has finished.
        waveText.text = "Wave " + (wave-1);
        //star posse stuff
        if(starPosseKills > 0 && !weapons.unlockedWeapons[7])
            canSpawnAllStar = starPosseKills % requiredStarPosseKills == 0;

        // Once the star cannon is unlocked, the star does not come again.
        if(canSpawnAllStar && !weapons.unlockedWeapons[7] && !shootingStar.activeInHierarchy)
        {
            // The range 0 to 4 excludes 4: the left, top, right or bottom edge.
            int rand = Random.Range(0, 4);
            // This is half the screen width in world units plus one, rounded. For example, size 5
            // at 1920 by 1080 gives 8.89 + 1, which rounds to 10. The star is then placed 0 to 4
            // whole units beyond the chosen edge, with the cross-axis spread limited to half that
            // size.
            float horizSize = Mathf.Round(Camera.main.orthographicSize * Screen.width / Screen.height + 1);
            Vector3 pos;
            switch (rand)
            {
                case 0:
                    pos = new Vector3(-(horizSize + Random.Range(0, 5)), Random.Range(-(horizSize / 2), horizSize / 2), 0);
                    shootingStar.transform.position = pos;
                    shootingStar.transform.rotation = Quaternion.Euler(0, 0, 0);
                    shootingStar.SetActive(true);
                    break;
                case 1:
                    pos = new Vector3(Random.Range(-horizSize, horizSize), horizSize / 2 + Random.Range(0, 5), 0);
                    shootingStar.transform.position = pos;
                    shootingStar.transform.rotation = Quaternion.Euler(0, 0, 0);
                    shootingStar.SetActive(true);
                    break;
                case 2:
                    pos = new Vector3(horizSize + Random.Range(0, 5), Random.Range(-(horizSize / 2), horizSize / 2), 0);
                    shootingStar.transform.position = pos;
                    shootingStar.transform.rotation = Quaternion.Euler(0, 0, 0);
                    shootingStar.SetActive(true);
                    break;
                case 3:
                    pos = new Vector3(Random.Range(-horizSize, horizSize), -(horizSize / 2 + Random.Range(0, 5)), 0);
                    shootingStar.transform.position = pos;
                    shootingStar.transform.rotation = Quaternion.Euler(0, 0, 0);
                    shootingStar.SetActive(true);
                    break;
                default:
                    break;
            }
            // Is recomputed from starPosseKills each frame. While the count stays on a multiple,
            // the star comes again once it deactivates. requiredStarPosseKills must be above zero
            // by the first kill, because int modulo by zero throws.
            canSpawnAllStar = false;
        }

    }
    /// <summary>
    /// Reuses an inactive enemy whose enemyName equals the prefab's object name. Otherwise it
    /// instantiates the prefab and adds it inactive, so enemyName must match the prefab name for
    /// pooling to work.
    /// </summary>
    public EnemyController GetEnemyObj()
    {
        for (int i = 0; i < allEnemies.Count; i++)
        {
            if (!allEnemies[i].gameObject.activeInHierarchy && allEnemies[i].enemyName == toSpawn.name)
            {
                return allEnemies[i];
            }
        }
        EnemyController element = Instantiate(toSpawn.gameObject, transform.position, Quaternion.Euler(0, 0, 0)).GetComponent<EnemyController>();
        allEnemies.Add(element);
        element.gameObject.SetActive(false);
        return element;
    }
    public void SpawnEnemy()
    {
        // As with the star, any of the four edges.
        int rand = Random.Range(0, 4);
        // Picks uniformly. The int Range excludes Count, so every index is valid, but the list
        // must not be empty.
        toSpawn = currentWaveEnemies[Random.Range(0, currentWaveEnemies.Count)];
        camSize = Camera.main.orthographicSize;
        horz = Mathf.Round(camSize * Screen.width / Screen.height + 1); //makes sure the horizontal size doesn't fall behind the camera when changing aspect ratios
        switch (rand)
        {
            case 0:
                spawn = new Vector3(-(horz + Random.Range(0, 5)), Random.Range(-(horz / 2), horz / 2), 0);
                obj = GetEnemyObj();
                obj.transform.position = spawn;
                obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                // Position and rotation are set before activation, so a reused enemy does not
                // appear where it last died.
                obj.gameObject.SetActive(true);
                // The budget counts the spawned enemy's spawnScore, not the number of enemies.
                curWaveScore += obj.spawnScore;
                break;
            case 1:
                spawn = new Vector3(Random.Range(-horz, horz), horz/2 + Random.Range(0, 5), 0);
                obj = GetEnemyObj();
                obj.transform.position = spawn;
                obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                obj.gameObject.SetActive(true);
                curWaveScore += obj.spawnScore;
                break;
            case 2:
                spawn = new Vector3(horz + Random.Range(0, 5), Random.Range(-(horz / 2), horz / 2), 0);
                obj = GetEnemyObj();
                obj.transform.position = spawn;
                obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                obj.gameObject.SetActive(true);
                curWaveScore += obj.spawnScore;
                break;
            case 3:
                spawn = new Vector3(Random.Range(-horz, horz), -(horz / 2 + Random.Range(0, 5)), 0);
                obj = GetEnemyObj();
                obj.transform.position = spawn;
                obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                obj.gameObject.SetActive(true);
                curWaveScore += obj.spawnScore;
                break;
            default:
                break;
        }
    }
}
