/*
 * Spawns single enemies of each kind into a quiet scene and checks, by running frames, how they
 * move, shoot, buff and die, and what their deaths bring. StartClear lets the first wave come,
 * switches the wave controller off and deactivates its enemies; Spawn then takes a prefab of the
 * wanted type through the wave pool and places it. NewShots and ShotsWhileDying count projectiles
 * by component in a set that carries over between calls, so a shot counts once however many frames
 * it lives. The last test switches the waves back on to reach the shooting star and its unlock.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameRun
{
    /// <summary>Spawns one of the wave's enemies through the wave pool, at a place of the test's choosing.</summary>
    static T Spawn<T>(Vector3 at) where T : EnemyController
    {
        var waves = Find<WaveController>();
        // First throws unless some prefab in the three lists has type T, and the final cast holds
        // only if the object handed back is of that type.
        waves.toSpawn = waves.aseteroidEnemies.Concat(waves.alienEnemies).Concat(waves.posseEnemies).OfType<T>().First();
        EnemyController e = waves.GetEnemyObj();
        e.transform.position = at;
        e.gameObject.SetActive(true);
        return (T)e;
    }

    /// <summary>Holds the waves back and clears the first one, so that only the test's enemies are about.</summary>
    void StartClear()
    {
        Start();
        Do("frames 100");
        Find<WaveController>().enabled = false;
        foreach (EnemyController e in Active<EnemyController>()) e.gameObject.SetActive(false);
        Find<WaveController>().thisWavesEnemyList.Clear();
    }

    [Fact]
    public void AsteroidClosesInSlamsAndRamsThePlayer()
    {
        Start();
        Do("frames 100");
        var player = Find<PlayerController>();
        var asteroid = Active<AsteroidController>().OrderBy(a => a.transform.position.magnitude).First();
        float start = asteroid.transform.position.magnitude;
        Do("frames 60");
        Assert.True(asteroid.transform.position.magnitude < start);
        // This runs for up to 900 frames and stops on the frame the player's health first drops
        // from 100; the ram must cost exactly 10.
        for (int i = 0; i < 900 && player.health == 100; i++) Do("frames 1");
        Assert.Equal(90, player.health);
        Do("frames 60");
        Assert.False(asteroid.gameObject.activeSelf);
        // No matter piece may lie within a unit of the spot where the asteroid ended.
        Assert.DoesNotContain(Active<MatterController>(), m => (m.transform.position - asteroid.transform.position).magnitude < 1);
        NoErrors();
    }

    [Fact]
    public void FighterOrbitsAndItsShotsCostMatter()
    {
        StartClear();
        var player = Find<PlayerController>();
        float health = player.health;
        // Placed 9 units out, the fighter must change its angle around the origin while staying
        // inside 9.5.
        var fighter = Spawn<FighterController>(new Vector3(9, 0, 0));
        Do("frames 30");
        float angle = Mathf.Atan2(fighter.transform.position.y, fighter.transform.position.x);
        Do("frames 60");
        Assert.NotEqual(angle, Mathf.Atan2(fighter.transform.position.y, fighter.transform.position.x));
        Assert.True(fighter.transform.position.magnitude < 9.5f);
        for (int i = 0; i < 600 && player.health == health; i++) Do("frames 1");
        // The first hit within 600 frames must take exactly 5 health.
        Assert.Equal(health - 5, player.health);
        NoErrors();
    }

    [Fact]
    public void SpaceportLaunchesFighters()
    {
        StartClear();
        Spawn<SpaceportController>(new Vector3(12, 0, 0));
        Do("frames 90");
        Assert.Contains("Fighter(Clone)", Show());
        Assert.Contains(Find<WaveController>().thisWavesEnemyList, e => e is FighterController);
        NoErrors();
    }

    [Fact]
    public void PosseHeadBringsTwoMembersAndTheyShootThrowAndBuff()
    {
        StartClear();
        var head = Spawn<StarSheriffController>(new Vector3(14, 0, 0));
        Do("frames 20");
        // One Sir and one Sancho, in either order.
        Assert.Equal(new[] { "StarSancho", "StarSir" }, new[] { head.childPosse.enemyName, head.childPosse.childPosse.enemyName }.OrderBy(n => n));
        Assert.Equal(3, Find<WaveController>().thisWavesEnemyList.Count);
        var weapons = Find<WeaponController>();
        bool pair = false, pot = false, buff = false, spun = false, buffedPot = false;
        // This runs for up to 1800 frames, stopping once all five flags are set; each flag stays
        // set once seen.
        for (int i = 0; i < 1800 && !(pair && pot && buff && spun && buffedPot); i++)
        {
            Do("frames 1");
            // Exactly two enemy bullets active in one frame stand for the sheriff's pair.
            pair |= Active<EnemyBulletController>().Length == 2;
            pot |= Active<PotController>().Length > 0;
            buffedPot |= Active<PotController>().Any(p => p.atk == 10);
            buff |= head.buffCools > 0 && Named("Buff").activeInHierarchy;
            spun |= weapons.confusedCools > 0;
        }
        Assert.True(pair, "the sheriff fires a pair");
        Assert.True(pot, "the sir throws a pot");
        Assert.True(buff, "the sancho buffs its neighbours");
        Assert.True(buffedPot, "a buffed sir's pot hits twice as hard");
        Assert.True(spun, "a pot that hits confuses the cannon");
        NoErrors();
    }

    /// <summary>Runs the frames and counts the shots of that type that were not seen before.</summary>
    int NewShots<T>(HashSet<T> seen, int frames) where T : Component
    {
        int shots = 0;
        for (int i = 0; i < frames; i++)
        {
            Do("frames 1");
            // HashSet.Add returns false for a component already in the set, so only first
            // sightings are counted.
            shots += Active<T>().Count(seen.Add);
        }
        return shots;
    }

    /// <summary>Kills the enemy the given frames after its first shot, and counts the shots that
    /// come while its death clip plays.</summary>
    int ShotsWhileDying<T>(EnemyController enemy, int wait) where T : Component
    {
        var seen = new HashSet<T>();
        // This waits for the first shot, one frame at a time, for up to 900 frames; the assert
        // fails if none came.
        for (int i = 0; i < 900 && seen.Count == 0; i++) NewShots(seen, 1);
        Assert.NotEmpty(seen);
        NewShots(seen, wait);
        enemy.TakeDamage(999);
        // Shots seen before the kill are already in the set, so only shots that first appear in
        // the 40 frames after it count.
        return NewShots(seen, 40);
    }

    [Fact]
    public void DyingEnemiesHoldTheirFire()
    {
        // Each is killed shortly before its next shot is due, or, the senor, amid its burst.
        StartClear();
        Assert.Equal(0, ShotsWhileDying<EnemyBulletController>(Spawn<FighterController>(new Vector3(9, 0, 0)), 80));
        StartClear();
        // A wait of 0 kills the senor right after the frame its first bullet appears, while the
        // rest of its burst is still due.
        Assert.Equal(0, ShotsWhileDying<EnemyBulletController>(Spawn<StarSenorController>(new Vector3(9, 0, 0)), 0));
        StartClear();
        Assert.Equal(0, ShotsWhileDying<EnemyBulletController>(Spawn<StarSheriffController>(new Vector3(9, 0, 0)), 120));
        StartClear();
        Spawn<StarSunshineController>(new Vector3(9, 0, 0));
        Do("frames 20");
        // Single throws unless exactly one sir is active 20 frames after the sunshine comes.
        Assert.Equal(0, ShotsWhileDying<PotController>(Active<StarSirController>().Single(), 225));
        // The shooting star fires half a second or more after it teleports: not once it is dead.
        StartClear();
        var star = Named("ShootingStar").GetComponent<ShootingStarController>();
        star.transform.position = new Vector3(5, 5, 0);
        star.gameObject.SetActive(true);
        // For up to 600 frames, this waits until the star has moved half a unit from where it was
        // put.
        for (int i = 0; i < 600 && (star.transform.position - new Vector3(5, 5, 0)).magnitude < 0.5f; i++) Do("frames 1");
        star.TakeDamage(999);
        // A fresh set counts every star projectile active in these frames, including any fired
        // before the kill, so none may be out.
        Assert.Equal(0, NewShots(new HashSet<EnemyStarProjectile>(), 60));
        NoErrors();
    }

    [Fact]
    public void SenorFiresBurstsOfThree()
    {
        StartClear();
        Spawn<StarSenorController>(new Vector3(9, 0, 0));
        int most = 0;
        for (int i = 0; i < 300; i++)
        {
            Do("frames 1");
            // This keeps the largest number of enemy bullets active at once over 300 frames, which
            // must be exactly 3.
            most = System.Math.Max(most, Active<EnemyBulletController>().Length);
        }
        Assert.Equal(3, most);
        NoErrors();
    }

    [Fact]
    public void SunshineOrbitsWithinRange()
    {
        StartClear();
        var sunshine = Spawn<StarSunshineController>(new Vector3(8.5f, 0, 0));
        Do("frames 10");
        Vector3 at = sunshine.transform.position;
        Do("frames 30");
        Assert.True((sunshine.transform.position - at).magnitude > 0.5f);
        // Precision 1 rounds both distances to one decimal place, so the orbit's radius may change
        // only within that rounding.
        Assert.Equal(at.magnitude, sunshine.transform.position.magnitude, 1);
        NoErrors();
    }

    [Fact]
    public void ShootingStarComesAfterPosseKillsAndItsDeathUnlocksTheStarCannon()
    {
        StartClear();
        Find<WaveController>().enabled = true;
        Cheat("easymode");
        Cheat("matter");
        Spawn<StarSunshineController>(new Vector3(14, 0, 0));
        Do("frames 20");
        Assert.DoesNotContain("ShootingStar", Show());
        Cheat("kill");
        Do("frames 60");
        var star = Find<ShootingStarController>();
        Assert.NotNull(star);
        Vector3 first = star.transform.position;
        bool teleported = false, fired = false;
        // For up to 200 frames, until the star has moved over a unit from its first place and one
        // of its projectiles is active.
        for (int i = 0; i < 200 && !(teleported && fired); i++)
        {
            Do("frames 1");
            teleported |= (star.transform.position - first).magnitude > 1;
            fired |= Active<EnemyStarProjectile>().Length > 0;
        }
        Assert.True(teleported && fired);
        Do("click OpenShopButton", "click BuyLaser", "click OpenShopButton");
        Assert.False(Find<WeaponController>().unlockedWeapons[7]);
        Choose(3);
        var body = star.GetComponent<Collider2D>();
        for (int i = 0; i < 1400 && body.enabled; i++)
        {
            Track(star, 1);
            // Frame 30 of every 70 gives a one-frame laser press while the mouse follows the star,
            // for up to 1400 frames or until its collider is off.
            if (i % 70 == 30) Do("down mouse0", "frames 1", "up mouse0");
        }
        // It dies with the banner; a purchase while its death clip plays shows its own banner.
        Assert.Contains("text \"Unlocked Star Cannon!\" playing fadeUnlock", Show());
        Do("click OpenShopButton", "click BuyShield", "frames 2", "click OpenShopButton");
        Assert.Contains("text \"Unlocked shield!\"", Show());
        // The unlock comes with the death clip's end, and the star does not come again.
        for (int i = 0; i < 300 && star.gameObject.activeSelf; i++) Do("frames 1");
        Assert.True(Find<WeaponController>().unlockedWeapons[7]);
        Do("frames 120");
        Assert.False(star.gameObject.activeSelf);
        NoErrors();
    }
}
