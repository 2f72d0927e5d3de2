using System;
using System.Collections.Generic;
using Picturesque.Darkbringer;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game scene as the Unity scene holds it: its objects, their inspector values and the prefabs
/// they refer to, with the UI buttons wired to the scripts' public methods. Art and sound are blank
/// placeholders; animation clips have lengths.
/// </summary>
public static class GameScene
{
    public const string Name = "Game";
    public const int IgnoreRaycast = 2;

    static GameObject Make(string name, GameObject parent, float x, float y, float scale, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(scale, scale, 1);
        return g;
    }

    static GameObject Ui(string name, GameObject parent, params Type[] types)
    {
        var all = new List<Type>(types) { typeof(RectTransform) };
        return Make(name, parent, 0, 0, 1, all.ToArray());
    }

    static GameObject Off(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static GameObject Prefab(GameObject g, bool active = true)
    {
        g.SetActive(active);
        return Host.Prefab(g);
    }

    static CircleCollider2D Circle(GameObject g, float radius, bool trigger)
    {
        var c = g.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    static AnimationClip Clip(float length) => new AnimationClip { length = length };

    static Button Button(string name, GameObject parent, Action onClick, params Type[] more)
    {
        var b = Ui(name, parent, typeof(Image)).AddComponent<Button>();
        foreach (Type t in more) b.gameObject.AddComponent(t);
        b.onClick.AddListener(() => onClick());
        return b;
    }

    // ---- prefabs ----

    static MatterController Matter(string name, float amount)
    {
        GameObject g = Make(name, null, 0, 0, 0.3f, typeof(SpriteRenderer));
        g.layer = IgnoreRaycast;
        Circle(g, 0.5f, true);
        var m = g.AddComponent<MatterController>();
        m.spd = 8;
        m.matterAmt = amount;
        Prefab(g);
        return m;
    }

    static GameObject Shot(string name, float scale, string tag = "Untagged")
    {
        GameObject g = Make(name, null, 0, 0, scale, typeof(SpriteRenderer), typeof(Rigidbody2D));
        g.tag = tag;
        Circle(g, 0.5f, true);
        return g;
    }

    static GameObject EnemyBullet(float spd)
    {
        GameObject g = Shot("EnemyBullet", 0.3f);
        g.AddComponent<EnemyBulletController>().spd = spd;
        return Prefab(g);
    }

    class Drops { public MatterController low, med, high; }

    static T Enemy<T>(string name, Drops drops, int score, float matterLow, float matterHigh, float scale) where T : EnemyController
    {
        GameObject g = Make(name, null, 0, 0, scale, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource));
        g.tag = "Enemy";
        Circle(g, 0.5f, false);
        var e = g.AddComponent<T>();
        e.enemyName = name;
        e.spawnScore = score;
        e.matterLow = matterLow;
        e.matterHigh = matterHigh;
        e.smallMatter = drops.low;
        e.medMatter = drops.med;
        e.bigMatter = drops.high;
        e.snd = new AudioClip();
        return e;
    }

    static FighterController Fighter(Drops drops, GameObject shot, bool active)
    {
        var f = Enemy<FighterController>("Fighter", drops, 10, 5, 10, 0.8f);
        f.projectile = shot;
        f.maxHealthLow = 15;
        f.maxHealthHigh = 20;
        f.atk = 5;
        f.spd = 3;
        f.orbitSpd = 30;
        f.lerpSpd = 5;
        f.attackRange = 6;
        f.deathAnim = Clip(0.5f);
        Prefab(f.gameObject, active);
        return f;
    }

    /// <summary>A posse member; the posse scripts declare the same inspector fields each, so
    /// they are set by name. Shots come from ShotSpawn, and Buff shows while buffed.</summary>
    static T Posse<T>(string name, Drops drops, GameObject shot, StarPosseController[] behind) where T : StarPosseController
    {
        var p = Enemy<T>(name, drops, 30, 5, 10, 0.8f);
        p.followSpd = 3;
        p.spawnablePosseMembers = behind;
        var values = new Dictionary<string, object>
        {
            ["maxHealthLow"] = 15f, ["maxHealthHigh"] = 25f, ["atk"] = 5f, ["spd"] = 2.5f, ["lerpSpd"] = 5f,
            ["orbitSpd"] = 20f, ["attackRange"] = 6f, ["deathAnim"] = Clip(0.5f), ["buffTime"] = 3f, ["projectile"] = shot,
        };
        if (typeof(T).GetField("projSpawn") != null)
        {
            values["projSpawn"] = Child(p.gameObject, "ShotSpawn", 0, 0.6f);
            values["buffObj"] = Off(Child(p.gameObject, "Buff", 0, 0));
        }
        foreach (var pair in values)
            typeof(T).GetField(pair.Key)?.SetValue(p, pair.Value);
        return p;
    }

    static GameObject Child(GameObject parent, string name, float x, float y) => Make(name, parent, x, y, 1);

    // ---- the scene ----

    public static void Build()
    {
        // Camera
        GameObject camera = Make("Main Camera", null, 0, 0, 1, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<Camera>().orthographicSize = 10;
        var cameraController = camera.AddComponent<CameraController>();
        cameraController.lerpSpd = 5;
        cameraController.shakeAmt = 0.3f;
        cameraController.shakeLength = 0.3f;
        camera.AddComponent<DarkbringerEffect>().enabled = false;

        // Prefabs
        var drops = new Drops { low = Matter("MatterSmall", 1), med = Matter("MatterMedium", 5), high = Matter("MatterBig", 10) };
        MatterController testMatter = Matter("TestMatter", 5);

        GameObject hitNumber = Make("HitNumber", null, 0, 0, 1, typeof(Animator));
        Make("HitText", hitNumber, 0, 0, 1, typeof(TextMeshProUGUI));
        hitNumber.AddComponent<HitObjController>();
        Prefab(hitNumber);

        GameObject explosionObj = Make("Explosion", null, 0, 0, 1, typeof(Animator), typeof(AudioSource), typeof(SpriteRenderer));
        Circle(explosionObj, 1.5f, true);
        var explosion = explosionObj.AddComponent<ExplosionController>();
        explosion.clip = Clip(0.5f);
        explosion.timeBetweenAttacks = 0.2f;
        Prefab(explosionObj);

        GameObject brokenPot = Prefab(Make("BrokenPot", null, 0, 0, 0.5f, typeof(SpriteRenderer)));

        GameObject bulletObj = Shot("Bullet", 0.3f, "Bullet");
        var bullet = bulletObj.AddComponent<BulletController>();
        bullet.atk = 5;
        bullet.spd = 15;
        Prefab(bulletObj);

        GameObject rocketObj = Shot("Rocket", 0.3f);
        rocketObj.AddComponent<AudioSource>();
        var rocket = rocketObj.AddComponent<RocketController>();
        rocket.atkLow = 8;
        rocket.atkHigh = 12;
        rocket.spd = 12;
        rocket.startSpd = 300;
        rocket.lerpSpd = 10;
        rocket.spdLerpSpd = 2;
        rocket.clip = new AudioClip();
        Prefab(rocketObj);

        GameObject starObj = Shot("StarShot", 0.5f);
        var star = starObj.AddComponent<StarProjectileController>();
        star.atkLow = 20;
        star.atkHigh = 30;
        star.spd = 600;
        star.rotSpdLow = 90;
        star.rotSpdHigh = 180;
        Prefab(starObj);

        GameObject flashObj = Make("MuzzleFlash", null, 0, 0, 0.5f, typeof(Animator), typeof(SpriteRenderer));
        flashObj.AddComponent<MuzzleFlashController>().animClip = Clip(0.1f);
        Prefab(flashObj);

        GameObject enemyShot = EnemyBullet(600);

        GameObject potObj = Shot("Pot", 0.4f, "Pot");
        var pot = potObj.AddComponent<PotController>();
        pot.atk = 5;
        pot.spd = 300;
        pot.rotSpd = 180;
        pot.lerpSpd = 2;
        pot.confusedTime = 2;
        Prefab(potObj);

        GameObject starShotObj = Shot("EnemyStarShot", 0.5f);
        var enemyStar = starShotObj.AddComponent<EnemyStarProjectile>();
        enemyStar.spd = 600;
        enemyStar.rotSpdLow = 90;
        enemyStar.rotSpdHigh = 180;
        Prefab(starShotObj);

        // Enemies: those that the wave pool instantiates are saved inactive, those that other
        // enemies instantiate are saved active.
        var asteroid = Enemy<AsteroidController>("Asteroid", drops, 10, 8, 15, 1.5f);
        asteroid.maxHealthLow = 10;
        asteroid.maxHealthHigh = 20;
        asteroid.atk = 10;
        asteroid.spd = 2;
        asteroid.slamSpd = 60;
        asteroid.attackRange = 1.5f;
        asteroid.deathAnim = Clip(0.5f);
        Prefab(asteroid.gameObject, false);

        FighterController fighter = Fighter(drops, enemyShot, false);
        FighterController launched = Fighter(drops, enemyShot, true);

        var spaceport = Enemy<SpaceportController>("Spaceport", drops, 20, 15, 25, 2f);
        spaceport.fighter = launched.gameObject;
        spaceport.fighterSpawn = Child(spaceport.gameObject, "FighterSpawn", 0, -0.6f);
        spaceport.maxHealthLow = 40;
        spaceport.maxHealthHigh = 60;
        spaceport.spd = 1;
        spaceport.orbitSpd = 10;
        spaceport.attackRange = 8;
        spaceport.deathAnim = Clip(0.5f);
        spaceport.spawnAnim = Clip(0.5f);
        Prefab(spaceport.gameObject, false);

        // A head brings a Sir or a Sancho behind it, and that one the other. The members are
        // instantiated by the posse and saved active; the heads come from the wave pool.
        var sancho = Posse<StarSanchoController>("StarSancho", drops, null, null);
        var sir = Posse<StarSirController>("StarSir", drops, potObj, null);
        var members = new StarPosseController[] { sir, sancho };
        sir.spawnablePosseMembers = new StarPosseController[] { sancho, sir };
        sancho.spawnablePosseMembers = members;
        Prefab(sancho.gameObject);
        Prefab(sir.gameObject);
        var heads = new List<EnemyController>
        {
            Posse<StarSunshineController>("StarSunshine", drops, null, members),
            Posse<StarSheriffController>("StarSheriff", drops, enemyShot, members),
            Posse<StarSenorController>("StarSenor", drops, enemyShot, members),
        };
        foreach (EnemyController head in heads) Prefab(head.gameObject, false);

        // Player, cannon and shield
        GameObject playerObj = Make("Player", null, 0, 0, 2, typeof(SpriteRenderer), typeof(AudioSource), typeof(Animator));
        playerObj.tag = "Player";
        Circle(playerObj, 1, false);
        var player = playerObj.AddComponent<PlayerController>();

        GameObject cannon = Make("Cannon", playerObj, 0, 0, 1, typeof(SpriteRenderer), typeof(AudioSource), typeof(Animator));
        GameObject anchor = Child(cannon, "DroneAnchor", 0, 1.5f);
        var weapons = cannon.AddComponent<WeaponController>();
        weapons.lerpSpd = 10;
        weapons.bullet = bulletObj;
        weapons.rocket = rocketObj;
        weapons.star = starObj;
        weapons.spawns = new[]
        {
            Child(cannon, "Spawn0", 0, 1.2f), Child(cannon, "Spawn1", -0.2f, 1.2f), Child(cannon, "Spawn2", 0.2f, 1.2f),
            Child(cannon, "Spawn3", -0.3f, 1.1f), Child(cannon, "Spawn4", 0, 1.2f), Child(cannon, "Spawn5", 0.3f, 1.1f),
        };
        GameObject laserObj = Make("Laser", cannon, 0, 1.2f, 1, typeof(LineRenderer));
        weapons.laser1 = laserObj.AddComponent<LaserController>();
        weapons.laser1.atk = 1;
        weapons.laser1.laserCooldown = 1;
        weapons.laser1.lerpSpd = 8;
        weapons.laser1.slowLerpSpd = 4;
        GameObject sniperObj = Make("Sniper", cannon, 0, 1.2f, 1, typeof(LineRenderer));
        weapons.sniper = sniperObj.AddComponent<SniperController>();
        weapons.sniper.atk = 3;
        weapons.sniper.maxSize = 0.2f;
        weapons.sniper.laserCooldown = 2;
        weapons.sniper.lerpSpd = 8;
        weapons.sniper.slowLerpSpd = 4;
        GameObject sight = Make("LaserSight", cannon, 0, 1.2f, 1, typeof(LineRenderer), typeof(LaserSightController));
        weapons.laserSight = sight.GetComponent<LineRenderer>();
        weapons.laserSight.startWidth = 0.05f;
        GameObject rod = Make("LightningRod", cannon, 0, 1.2f, 1, typeof(LineRenderer));
        var rodController = rod.AddComponent<RodController>();
        rodController.material = new Material();
        rodController.scrollX = 1;
        rodController.minLength = 0.1f;
        rodController.maxLength = 0.3f;
        Off(rod);
        weapons.lightningRod = rod;
        weapons.gatCoolLength = 0.5f;
        weapons.unlockedWeapons = new[] { true, false, false, false, false, false, false, false };
        // The cooldowns are private [SerializeField] fields: inspector values, set by name.
        foreach (var (field, value) in new[] { ("defCools", 0.25f), ("doubCools", 0.3f), ("tripCools", 0.4f),
            ("rocketCools", 0.8f), ("gatlingCools", 0.05f), ("starCools", 1f), ("rodCools", 1f) })
            typeof(WeaponController).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(weapons, value);
        weapons.starChargeTime = 1;
        weapons.rodChargeTime = 0;
        weapons.timeLerp = 5;
        weapons.rotSpd = 360;
        weapons.critChance = 0.1f;
        weapons.muzzleFlash = flashObj;
        weapons.bulletClip = weapons.laserClip = weapons.starClip = weapons.sniperClip = new AudioClip();

        GameObject shieldObj = Make("Shield", playerObj, 0, 1.5f, 0.4f, typeof(SpriteRenderer));
        shieldObj.tag = "Shield";
        Circle(shieldObj, 0.5f, false);
        var shield = shieldObj.AddComponent<ShieldController>();
        shield.orbitSpd = 90;
        shield.maxHealth = 3;
        shield.timeToHeal = 1;
        Off(shieldObj);

        GameObject outline = Make("Outline", playerObj, 0, 0, 1.1f, typeof(SpriteRenderer));
        var outlineController = outline.AddComponent<OutlineController>();
        outlineController.period = 2;
        outlineController.amplitude = 0.1f;

        // Drones
        GameObject Drone(string name, SatelliteDefenderController.shootStyle style, float x, float y, float cooldown)
        {
            GameObject g = Make(name, null, x, y, 0.5f, typeof(SpriteRenderer), typeof(LineRenderer));
            g.layer = IgnoreRaycast;
            var d = g.AddComponent<SatelliteDefenderController>();
            d.collider1 = Circle(g, 8, true);
            d.style = style;
            d.amplitude = 1;
            d.period = 2;
            d.maxDroneSize = 1.5f;
            d.maxDistance = 5;
            d.spd = 5;
            d.lerpSpd = 3;
            d.rotLerpSpd = 8;
            d.bullet = bullet;
            d.rocket = rocketObj;
            d.spawns = new[] { Child(g, "DroneSpawn0", -0.3f, 0.5f), Child(g, "DroneSpawn1", 0.3f, 0.5f) };
            d.timeBetweenAttacks = cooldown;
            d.maxSize = 0.2f;
            d.laserDmg = 0.5f;
            d.laserLerpSpd = 6;
            return Off(g);
        }
        GameObject bulletDrone = Drone("BulletDefender", SatelliteDefenderController.shootStyle.bullet, 2, 1, 0.5f);
        GameObject laserDrone = Drone("LaserDefender", SatelliteDefenderController.shootStyle.laser, -2, 1, 1.5f);
        GameObject rocketDrone = Drone("RocketDefender", SatelliteDefenderController.shootStyle.rocket, 1, 2, 1.5f);
        GameObject[] backup =
        {
            Drone("BackupDrone1", SatelliteDefenderController.shootStyle.bullet, -1, 2, 0.5f),
            Drone("BackupDrone2", SatelliteDefenderController.shootStyle.rocket, 2, -1, 1.5f),
        };

        // Shooting star: in the scene, switched off until the posse kills call it
        var shootingStar = Enemy<ShootingStarController>("ShootingStar", drops, 0, 10, 20, 1f);
        shootingStar.maxHealthLow = 30;
        shootingStar.maxHealthHigh = 40;
        shootingStar.atk = 8;
        shootingStar.deathAnim = Clip(0.5f);
        shootingStar.projectile = starShotObj;
        shootingStar.projSpawn = Child(shootingStar.gameObject, "StarSpawn", 0, 0.6f);
        shootingStar.timeToDespawn = 10;
        Off(shootingStar.gameObject);

        // Decoration
        Make("Moon", null, 12, 6, 1, typeof(SpriteRenderer), typeof(Rotate)).GetComponent<Rotate>().Speed = 0.5f;

        // UI
        GameObject canvas = Ui("Canvas", null);
        var waveText = Ui("WaveText", canvas, typeof(Text)).GetComponent<Text>();
        player.moneyText = Ui("MatterText", canvas, typeof(Text)).GetComponent<Text>();
        player.healthUI = Ui("HealthBar", canvas, typeof(Image)).GetComponent<Image>();
        player.healthUI2 = Ui("HealthBarTrail", canvas, typeof(Image)).GetComponent<Image>();
        weapons.reloadWheel = Ui("ReloadWheel", canvas, typeof(Image)).GetComponent<Image>();
        var unlockText = Ui("UnlockText", canvas, typeof(Text), typeof(Animator)).GetComponent<Text>();
        player.invincibleObj = Off(Ui("InvincibleMark", canvas, typeof(Image)));

        GameObject controller = Make("GameController", null, 0, 0, 1);
        var game = controller.AddComponent<GameController>();
        GameObject waveObj = Make("WaveController", null, 0, 0, 1);
        var waves = waveObj.AddComponent<WaveController>();

        Button openShop = Button("OpenShopButton", canvas, game.OpenShop);
        game.shopButtonText = Ui("OpenShopText", openShop.gameObject, typeof(Text)).GetComponent<Text>();

        var shop = canvas.AddComponent<ShopController>();
        GameObject shopPanel = Ui("Shop", canvas);
        (string name, float cost, Action<float> buy)[] items =
        {
            ("BuyShield", 30, shop.BuyShield), ("BuyDual", 40, shop.BuyDouble), ("BuyTriple", 60, shop.BuyTriple),
            ("BuyLaser", 80, shop.BuyLaser), ("BuyRocket", 80, shop.BuyRocket), ("BuyGatling", 100, shop.BuyGatling),
            ("BuySniper", 100, shop.BuySniper), ("BuyCritUp", 50, shop.BuyCritUp),
            ("BuyBulletDefender", 60, shop.BuyDefenderBullet), ("BuyLaserDefender", 80, shop.BuyDefenderLaser),
            ("BuyRocketDefender", 80, shop.BuyDefenderRocket), ("BuyDefenseBoost", 50, shop.BuyDefenseBoost),
        };
        shop.buttons = new Button[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            shop.buttons[i] = Button(item.name, shopPanel, () => item.buy(item.cost));
            Ui(item.name + "Cost", shop.buttons[i].gameObject, typeof(Text)).GetComponent<Text>().text = item.cost.ToString();
        }
        Off(shopPanel);
        shop.shield = shieldObj;
        shop.defenderBullet = bulletDrone;
        shop.defenderLaser = laserDrone;
        shop.defenderRocket = rocketDrone;
        shop.weapsText = unlockText;

        // Weapon wheel: slot i chooses cannon i; the locked ones are greyed.
        GameObject wheel = Ui("WeaponWheel", canvas);
        var radial = wheel.AddComponent<RadialMenuController>();
        radial.radius = 100;
        radial.weaponImages = new Image[8];
        for (int i = 0; i < 8; i++)
        {
            int slot = i;
            WeaponWheelButtonController wheelButton = null;
            Button b = Button("Slot" + i, wheel, () => { wheelButton.Confirm(); radial.Confirm(slot); }, typeof(WeaponWheelButtonController));
            wheelButton = b.GetComponent<WeaponWheelButtonController>();
            wheelButton.weaponToSwitchTo = i;
            radial.weaponImages[i] = b.GetComponent<Image>();
            radial.weaponImages[i].color = i == 0 ? Color.white : Color.gray;
        }
        Off(wheel);
        weapons.weaponWheel = wheel;
        weapons.shop = shopPanel;
        shop.wheelImages = radial.weaponImages[1..7];

        Button("RodButton", canvas, weapons.ShootRod);

        // Cheat console, end screens and options
        GameObject cheats = Ui("Cheats", canvas, typeof(Animator));
        var input = Ui("CheatInput", cheats, typeof(InputField)).GetComponent<InputField>();
        input.onEndEdit.AddListener(game.GetInputForCheats);
        Off(cheats);
        GameObject gameOver = Ui("GameOver", canvas);
        Ui("GameOverText", gameOver, typeof(Text)).GetComponent<Text>().text = "Game over";
        Button("Restart", gameOver, game.ReloadLevel);
        player.gameoverUI = Off(gameOver);
        GameObject end = Ui("EndScreen", canvas);
        Ui("EndText", end, typeof(Text)).GetComponent<Text>().text = "You survived!";
        Off(end);

        GameObject optionsObj = Ui("Options", canvas);
        var options = optionsObj.AddComponent<OptionsController>();
        options.musicMixer = new AudioMixer { name = "MusicMixer" };
        options.soundMixer = new AudioMixer { name = "SoundMixer" };
        options.musicSlider = Ui("MusicSlider", optionsObj, typeof(Slider)).GetComponent<Slider>();
        options.soundSlider = Ui("SoundSlider", optionsObj, typeof(Slider)).GetComponent<Slider>();
        options.musicSlider.onValueChanged.AddListener(options.ChangeMusicVolume);
        options.soundSlider.onValueChanged.AddListener(options.ChangeSoundVolume);

        // Inspector values of the player, the game and the waves
        player.startHealth = 100;
        player.maxHealth = 1000;
        player.lerpSpd = 5;
        player.sizeLerpSpd = 2;
        player.sizeGain = 0.005f;
        player.camGain = 0.02f;
        player.camLerpSpd = 2;
        player.deathClip = Clip(1);
        player.snd = new AudioClip();

        game.shop = shopPanel;
        game.matterTest = testMatter;
        game.hitObj = hitNumber;
        game.hitObjAmt = 10;
        game.cheats = cheats;
        game.inputs = input;
        game.cheatAnim = cheats.GetComponent<Animator>();
        game.droneBackup = backup;
        game.droneToFollow = anchor;
        game.matterLow = drops.low;
        game.matterMed = drops.med;
        game.matterHigh = drops.high;
        game.explosion = explosion;
        game.brokenPot = brokenPot;
        game.gameEnd = end;
        game.weapsText = unlockText;
        game.starImage = radial.weaponImages[7];
        game.images = radial.weaponImages[1..7];

        waves.aseteroidEnemies = new List<EnemyController> { asteroid };
        waves.alienEnemies = new List<EnemyController> { fighter, spaceport };
        waves.posseEnemies = heads;
        waves.nextEnemyTime = 0.5f;
        waves.mod = 20;
        waves.shootingStar = shootingStar.gameObject;
        waves.requiredStarPosseKills = 3;
        waves.waveText = waveText;
    }
}
