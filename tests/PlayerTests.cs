/*
 * Checks the player's side of the game through GameRun's script steps: the shop and what each
 * purchase changes, matter pickups and the cap of 1000, damage against defense, death and game
 * over, the shield, the defender drones, the cheat console, the audio sliders, restart and the
 * editor-only keys. Health and the Matter text are the same number here, so the tests check one
 * through the other. Cheat codes are typed into CheatInput, which only accepts text after Cheat
 * has opened it, as the console test shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameRun
{
    /// <summary>
    /// Types the matter code the given number of times; each use adds 100. The console must already
    /// be open from an earlier Cheat call.
    /// </summary>
    void Matter(int times)
    {
        for (int i = 0; i < times; i++) Do("type CheatInput matter");
    }

    [Fact]
    public void ShopSellsForMatterGreysTheButtonAndShowsTheBanner()
    {
        Start();
        Do("click BuyShield");
        Assert.False(Named("Shield").activeSelf);
        Do("click OpenShopButton", "frames 2");
        Assert.Contains("text \"Exit shop\"", Show());
        // While the shop is open, the game runs at a tenth of normal speed.
        Assert.Equal(0.1f, Time.timeScale);
        float size = Find<PlayerController>().startSize.x, zoom = Find<PlayerController>().camNewSize;
        Do("click BuyShield", "frames 1");
        string shown = Show();
        // The starting 100 less the shield price leaves 70.
        Assert.Contains("text \"Matter - 70\"", shown);
        Assert.Contains("  Shield at", shown);
        Assert.Matches("BuyShield at .* disabled", shown);
        Assert.Contains("text \"Unlocked shield!\" playing fadeUnlock", shown);
        // Spending matter shrinks both the player's start size and its target camera size.
        Assert.True(Find<PlayerController>().startSize.x < size && Find<PlayerController>().camNewSize < zoom);
        // A bought item's button is disabled, so clicking it again finds nothing.
        Assert.Equal("nothing to click: BuyShield", Do("click BuyShield"));
        Do("click BuyGatling", "click BuyDual", "frames 1");
        Assert.Contains("text \"Matter - 30\"", Show());
        // With 70 left, Gatling stays locked at index 5, while Dual is bought for 40, unlocks
        // index 1, leaves 30 and turns its slot white.
        Assert.False(Find<WeaponController>().unlockedWeapons[5]);
        Assert.True(Find<WeaponController>().unlockedWeapons[1]);
        Assert.Equal(Color.white, Named("Slot1").GetComponent<UnityEngine.UI.Image>().color);
        Do("click BuyTriple", "click BuyDefenseBoost", "click BuyCritUp", "frames 1");
        // At 30, none of these three items is affordable, so the count stays put.
        Assert.Contains("text \"Matter - 30\"", Show());
        Do("click OpenShopButton", "frames 120");
        Assert.Contains("text \"Open shop\"", Show());
        // Closing the shop brings time back to near full speed within 120 frames.
        Assert.True(Time.timeScale > 0.9f);
        NoErrors();
    }

    [Fact]
    public void EveryShopItemTakesEffect()
    {
        Start();
        Cheat("matter");
        // One cheat plus eight more takes matter from 100 to the cap of 1000, which is enough for
        // every item.
        Matter(8);
        Do("click OpenShopButton");
        foreach (string item in new[] { "Shield", "Dual", "Triple", "Laser", "Rocket", "Gatling", "Sniper", "CritUp",
            "BulletDefender", "LaserDefender", "RocketDefender", "DefenseBoost" })
            Assert.Equal("", Do("click Buy" + item));
        Do("frames 1");
        var weapons = Find<WeaponController>();
        // The shop unlocks the first seven weapons, and index 7 stays locked. Crit chance ends at
        // 0.2 and defense at 5. Paying for every item out of 1000 leaves 190.
        Assert.True(weapons.unlockedWeapons.Take(7).All(u => u));
        Assert.False(weapons.unlockedWeapons[7]);
        Assert.Equal(0.2f, weapons.critChance, 3);
        Assert.Equal(5, Find<PlayerController>().defense);
        Assert.Contains("Matter - 190", Show());
        Assert.All(new[] { "Shield", "BulletDefender", "LaserDefender", "RocketDefender" }, n => Assert.True(Named(n).activeInHierarchy));
        NoErrors();
    }

    [Fact]
    public void PickupsGrowThePlayerUpToMaxMatterAndTheBarsFollow()
    {
        Start();
        var player = Find<PlayerController>();
        float zoom = Camera.main.orthographicSize;
        Cheat("matter");
        Do("frames 120");
        Assert.Contains("text \"Matter - 200\"", Show());
        Assert.True(player.transform.localScale.x > 2.3f);
        Assert.True(Camera.main.orthographicSize > zoom + 1);
        // The health bar fill follows matter over the cap: 200 of 1000 gives a fill of 0.2.
        Assert.Matches("HealthBar at .* fill 0\\.2[0-9]", Show());
        Matter(8);
        Do("frames 1");
        // The eight further codes reach 1000, and at that point the text changes to Max Matter.
        Assert.Contains("text \"Max Matter\"", Show());
        Assert.Equal(1000, player.health);
        NoErrors();
    }

    [Fact]
    public void HitsCostTheirDamageLessDefenseAndAtLeastOne()
    {
        Start();
        var player = Find<PlayerController>();
        player.defense = 5;
        // With defense 5, starting from 100 health: a hit of 8 costs 3 and leaves 97. A hit of 3
        // would cost nothing, so it costs the minimum of 1 and leaves 96. A hit of 5 likewise
        // costs 1 and leaves 95. At 10 health, a hit of 11 costs 6 and leaves 4.
        player.TakeDamage(8);
        Assert.Equal(97, player.health);
        player.TakeDamage(3);
        Assert.Equal(96, player.health);
        player.TakeDamage(5);
        Assert.Equal(95, player.health);
        player.health = 10;
        player.TakeDamage(11);
        Assert.Equal(4, player.health);
        NoErrors();
    }

    [Fact]
    public void APickupNearTheCapAddsOnlyItsAmount()
    {
        Start();
        var player = Find<PlayerController>();
        player.health = 990;
        // 990 plus 5 gives 995, while 20 more would reach 1010 and is held at 1000.
        player.AddMatter(5);
        Do("frames 1");
        Assert.Contains("text \"Matter - 995\"", Show());
        player.AddMatter(20);
        Assert.Equal(1000, player.health);
        NoErrors();
    }

    [Fact]
    public void AtZeroThePlayerExplodesItsPartsGoOffAndGameOverShows()
    {
        Start();
        var player = Find<PlayerController>();
        player.TakeDamage(200);
        Do("frames 1");
        string shown = Show();
        // Right after the fatal hit, the Player line shows the explosion animation and the Cannon
        // is gone. GameOver only appears after 62 more frames.
        Assert.Contains("playing Explosion", shown.Split('\n').First(l => l.StartsWith("Player")));
        Assert.DoesNotContain("Cannon", shown);
        Assert.DoesNotContain("GameOver", shown);
        Do("frames 62");
        Assert.Contains("GameOver", Show());
        NoErrors();
    }

    [Fact]
    public void EasymodeShowsTheMarkAndBlocksDamage()
    {
        Start();
        Cheat("easymode");
        Find<PlayerController>().TakeDamage(50);
        Do("frames 1");
        Assert.Contains("InvincibleMark", Show());
        Assert.Contains("text \"Matter - 100\"", Show());
        NoErrors();
    }

    [Fact]
    public void ShieldOrbitsLosesOnePerPotHidesAtZeroAndRegrows()
    {
        Start();
        // Buys the shield, closes the shop, then waits 60 frames before sampling the orbit.
        Do("click OpenShopButton", "click BuyShield", "click OpenShopButton", "frames 60");
        var shield = Find<ShieldController>();
        Vector3 at = shield.transform.position;
        Do("frames 10");
        Assert.True((shield.transform.position - at).magnitude > 0.1f);
        var sir = ((StarPosseController)Find<WaveController>().posseEnemies[0]).spawnablePosseMembers.OfType<StarSirController>().First();
        Vector3 toShield = shield.transform.position * 1.5f;
        // Uses the projectile prefab of the first posse's star sir to make a pot, then moves the
        // pot onto the shield.
        var pot = Object.Instantiate(sir.projectile, toShield, Quaternion.identity).GetComponent<PotController>();
        pot.transform.position = shield.transform.position;
        Do("frames 2");
        // One pot takes one point from the shield, disables the pot and leaves a broken pot
        // behind.
        Assert.Equal(2, shield.health);
        Assert.False(pot.gameObject.activeSelf);
        Assert.Contains("BrokenPot(Clone)", Show());
        shield.TakeDamage(2);
        Do("frames 1");
        Assert.Contains("Shield at", Show());
        // At zero health the shield stays in the scene but hidden. Seventy frames later it shows
        // again with one point.
        Assert.Contains(" hidden", Show().Split('\n').First(l => l.Contains("Shield at")));
        Do("frames 70");
        Assert.DoesNotContain(" hidden", Show().Split('\n').First(l => l.Contains("Shield at")));
        Assert.Equal(1, shield.health);
        NoErrors();
    }

    [Fact]
    public void DronesFollowTheCannonLockTheFirstEnemyAndFire()
    {
        Start();
        Cheat("matter");
        Matter(2);
        // Two more codes give 400 matter, which pays for the three defenders.
        Do("click OpenShopButton", "click BuyBulletDefender", "click BuyLaserDefender", "click BuyRocketDefender", "click OpenShopButton");
        // After 200 frames, the drones must be within 4 units of the weapon's first child.
        var anchor = Find<WeaponController>().transform.GetChild(0);
        Do("frames 200");
        var drones = Active<SatelliteDefenderController>();
        Assert.Equal(3, drones.Length);
        Assert.All(drones, d => Assert.True((d.transform.position - anchor.position).magnitude < 4));
        bool bullets = false, beam = false, rockets = false;
        // Each kind of shot may take many frames to appear, so the loop runs up to 1500 frames and
        // stops once bullets, the laser beam and rockets have each been seen.
        for (int i = 0; i < 1500 && !(bullets && beam && rockets); i++)
        {
            Do("frames 1");
            bullets |= Active<BulletController>().Length > 0;
            beam |= Named("LaserDefender").GetComponent<LineRenderer>().enabled;
            rockets |= Active<RocketController>().Length > 0;
        }
        Assert.True(bullets, "bullets");
        Assert.True(beam, "beam");
        Assert.True(rockets, "rockets");
        NoErrors();
    }

    [Fact]
    public void CheatConsoleOpensWithCOLEAndRunsItsCodes()
    {
        Start();
        // Before Cheat opens the console, typing has no target.
        Assert.Equal("nothing to type into: CheatInput", Do("type CheatInput matter"));
        Cheat("matter");
        Do("frames 1");
        Assert.Contains("text \"Matter - 200\"", Show());
        // An unknown code changes nothing.
        Do("type CheatInput nothing", "frames 1");
        Assert.Contains("text \"Matter - 200\"", Show());
        Do("type CheatInput gameboy");
        Assert.Contains("screen effect on", Show());
        Do("type CheatInput backup", "frames 1");
        Assert.Contains("BackupDrone1", Show());
        Assert.Contains("BackupDrone2", Show());
        Do("type CheatInput biggerbullets", "mouse 640 700", "down mouse0", "frames 3");
        Assert.All(Active<BulletController>(), b => Assert.True(b.transform.localScale.x > 0.5f));
        Do("type CheatInput unlockall");
        Assert.Contains("text \"Unlocked all weapons!\" playing fadeUnlock", Show());
        Assert.All(Find<WeaponController>().unlockedWeapons, Assert.True);
        // A second gameboy code turns the screen effect back off.
        Do("type CheatInput gameboy");
        Assert.Contains("screen effect off", Show());
        NoErrors();
    }

    [Fact]
    public void InDemoNoCodeWorks()
    {
        Start();
        // With demo set, both codes are ignored: matter stays at 100 and Dual stays locked.
        Find<GameController>().demo = true;
        Cheat("matter");
        Cheat("unlockall");
        Do("frames 1");
        Assert.Contains("text \"Matter - 100\"", Show());
        Assert.False(Find<WeaponController>().unlockedWeapons[1]);
        NoErrors();
    }

    [Fact]
    public void SlidersSetTheirMixersMasterVolume()
    {
        Start();
        Do("slide MusicSlider -20", "slide SoundSlider -5");
        string shown = Show();
        Assert.Contains("MusicMixer: MasterVol -20", shown);
        Assert.Contains("SoundMixer: MasterVol -5", shown);
        NoErrors();
    }

    [Fact]
    public void RestartReloadsTheSceneFromScratch()
    {
        Start();
        Do("frames 30");
        Cheat("kill");
        Do("frames 60");
        Find<PlayerController>().TakeDamage(500);
        Do("frames 70");
        // Game over has shown by now, since it takes about 62 frames, so Restart can be clicked.
        // After 125 more frames, the wave, matter, cannon and asteroids are back as at the start.
        Assert.Equal("", Do("click Restart"));
        Do("frames 125");
        string shown = Show();
        Assert.DoesNotContain("GameOver", shown);
        Assert.Contains("text \"Matter - 100\"", shown);
        Assert.Contains("text \"Wave 1\"", shown);
        Assert.Contains("Cannon", shown);
        Assert.Contains("Asteroid(Clone)", shown);
        NoErrors();
    }

    [Fact]
    public void EditorKeysWorkOnlyInTheEditor()
    {
        // Outside the editor, right click, backquote, K and P leave the matter, the cheats, the
        // asteroids and the camera unchanged.
        Start(editor: false);
        Do("mouse 900 500", "down mouse1", "frames 2", "up mouse1", "down BackQuote", "frames 1", "up BackQuote", "down K", "down P", "frames 2", "up K", "up P");
        string shown = Show();
        Assert.DoesNotContain("TestMatter", shown);
        Assert.DoesNotContain("Cheats", shown);
        Assert.Contains("Asteroid(Clone)", shown);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);

        Start(editor: true);
        Do("mouse 900 500", "frames 100", "down mouse1", "frames 1", "up mouse1");
        Vector3 mouse = Camera.main.ScreenToWorldPoint(new Vector3(900, 500, 0));
        // In the editor, a right click drops a TestMatter within 0.2 units of the mouse.
        Assert.Contains(Active<MatterController>(), m => m.name == "TestMatter(Clone)" && (m.transform.position - mouse).magnitude < 0.2f);
        Do("down BackQuote", "frames 1", "up BackQuote");
        Assert.Contains("Cheats", Show());
        Do("down K", "frames 1", "up K", "frames 40");
        // K clears the asteroids, and P moves the camera off x = 0.
        Assert.DoesNotContain("Asteroid(Clone)", Show());
        Do("down P", "frames 1", "up P");
        Assert.NotEqual(0, Camera.main.transform.position.x);
        NoErrors();
    }
}
