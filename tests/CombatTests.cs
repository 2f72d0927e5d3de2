/*
 * Drives the game frame by frame through the GameRun helpers and checks combat from what the scene
 * shows: waves up to the end screen, the cannon's aim, hits and crits, the locked-weapon banner,
 * each weapon's firing pattern and the slow-motion wheel. Every test calls Start first, which
 * releases held keys, resets the time scale and records the error count, and ends with NoErrors,
 * which fails on any error logged since then. Weapons past the default are reached by the
 * unlockall cheat and then Choose.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameRun
{
    /// <summary>
    /// Distance is measured from the world origin, not from the cannon; First throws when no
    /// asteroid is active, so callers run frames first to let one spawn.
    /// </summary>
    static AsteroidController Nearest() => Active<AsteroidController>().OrderBy(a => a.transform.position.magnitude).First();

    /// <summary>
    /// Indentation is trimmed, so nested objects count too, but only lines that begin with the name
    /// count, not lines that merely mention it.
    /// </summary>
    static int Count(string shown, string name) => shown.Split('\n').Count(l => l.TrimStart().StartsWith(name));

    [Fact]
    public void KilledWavesBringAliensThenThePosseAndWave25EndsTheGame()
    {
        Start();
        // The wave's enemies come nextEnemyTime (half a second) apart.
        Do("frames 10");
        // After 10 frames exactly one enemy of the wave is out, and after 40 frames a second one
        // is.
        Assert.Single(Active<AsteroidController>());
        Do("frames 30");
        Assert.Equal(2, Active<AsteroidController>().Length);
        Do("frames 60");
        Cheat("kill");
        Do("frames 300");
        string wave2 = Show();
        Assert.Contains("text \"Wave 2\"", wave2);
        Assert.True(Count(wave2, "Fighter(Clone)") + Count(wave2, "Spaceport(Clone)") > 0);
        Assert.Equal(0, Count(wave2, "Asteroid(Clone)"));
        Cheat("kill");
        Do("frames 200");
        string wave3 = Show();
        Assert.Contains("text \"Wave 3\"", wave3);
        Assert.Contains("StarSancho(Clone)", wave3);
        // A head brings either member second.
        Assert.Contains(Active<StarSanchoController>(), p => p.numberInLine == 1);
        Assert.Contains(Active<StarSirController>(), p => p.numberInLine == 1);
        Assert.DoesNotContain("EndScreen", wave3);
        bool fromBelow = false;
        // Each pass types the kill code straight into the cheat input and runs 60 frames, for up
        // to 400 passes, stopping once the end screen is active.
        for (int i = 0; i < 400 && !Named("EndScreen").activeSelf; i++)
        {
            Do("type CheatInput kill");
            for (int step = 0; step < 12; step++)
            {
                Do("frames 5");
                // An asteroid closes in straight, so one from below stays under the view's diagonals.
                fromBelow |= Active<AsteroidController>().Any(e => e.transform.position.y < -Mathf.Abs(e.transform.position.x) / 2 - 1);
            }
        }
        Assert.True(fromBelow, "enemies come from the bottom edge too");
        // Wave 25 is reached once 24 waves are shown.
        string end = Show();
        Assert.Contains("text \"Wave 24\"", end);
        Assert.Contains("EndScreen", end);
        NoErrors();
    }

    [Fact]
    public void DefaultCannonTurnsToTheMouseFiresAndKills()
    {
        Start();
        Do("frames 60");
        var target = Nearest();
        Track(target, 20);
        var cannon = Find<WeaponController>();
        Vector3 toTarget = target.transform.position - cannon.transform.position;
        // A dot product above 0.95 means the cannon points within about 18 degrees of the target.
        Assert.True(Vector3.Dot(cannon.transform.up, toTarget.normalized) > 0.95f);
        Do("down mouse0", "frames 2");
        string firing = Show();
        Assert.Contains("MuzzleFlash(Clone)", firing);
        // The pattern asks for a fill written as 0 point something, a partly filled wheel, drawn
        // yellow.
        Assert.Matches("ReloadWheel .* fill 0\\.[0-9]+ yellow", firing);
        Assert.Contains("Bullet(Clone)", firing);
        Track(target, 90);
        Assert.Matches("HitText .* text \"[0-9]+\"", Show());
        Track(target, 60);
        Do("up mouse0");
        // Since && binds before ||, this passes if the target is inactive or if it is still in the
        // scene with its collider switched off.
        Assert.True(!target.gameObject.activeSelf || Named(target.name) != null && !target.GetComponent<Collider2D>().enabled);
        NoErrors();
    }

    [Fact]
    public void ACritHitsThreeTimesAsHardAndShowsYellow()
    {
        Start();
        // With a crit chance of 1 every shot crits, so the hit number must read 15 and be yellow.
        Find<WeaponController>().critChance = 1;
        Do("frames 60");
        Track(Nearest(), 10);
        Do("down mouse0");
        Track(Nearest(), 100);
        Assert.Contains("text \"15\" yellow", Show());
        NoErrors();
    }

    [Fact]
    public void ALockedCannonCannotBeChosen()
    {
        Start();
        Choose(1);
        Assert.Equal(WeaponController.weaponTypes.def, Find<WeaponController>().curType);
        Assert.Contains("text \"Weapon locked!\" playing fadeLock", Show());
        NoErrors();
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(2, 3)]
    public void DualAndTripleFireTwoAndThreeBullets(int slot, int bullets)
    {
        Start();
        Cheat("unlockall");
        Choose(slot);
        // The mouse goes to a fixed screen point and the button is held for a single frame, so the
        // count covers one press.
        Do("frames 60", "mouse 640 700", "frames 30", "down mouse0", "frames 1", "up mouse0");
        Assert.Equal(bullets, Count(Show(), "Bullet(Clone)"));
        NoErrors();
    }

    [Fact]
    public void TripleFiresAFan()
    {
        Start();
        Cheat("unlockall");
        Choose(2);
        Do("frames 60", "mouse 640 700", "frames 30", "down mouse0", "frames 1", "up mouse0");
        float cannon = Find<WeaponController>().transform.rotation.eulerZ;
        // Each bullet's turn from the cannon is brought into -180 to 180: a bullet at 5 degrees
        // with the cannon at 355 gives (5 - 355 + 540) % 360 - 180 = 10; the +540 keeps the
        // operand of % positive.
        float[] turns = Active<BulletController>().Select(b => Mathf.Round((b.transform.rotation.eulerZ - cannon + 540) % 360 - 180))
            .OrderBy(z => z).ToArray();
        Assert.Equal(new float[] { -10, 0, 10 }, turns);
        NoErrors();
    }

    [Fact]
    public void GatlingFiresOnlyAfterItsSpinUp()
    {
        Start();
        Cheat("unlockall");
        Choose(5);
        Do("mouse 640 700", "down mouse0", "frames 20");
        // Twenty frames into the hold nothing has fired and the wheel is red; 100 frames later
        // more than three bullets must be out.
        Assert.Equal(0, Count(Show(), "Bullet(Clone)"));
        Assert.Matches("ReloadWheel .* red", Show());
        Do("frames 100");
        Assert.True(Count(Show(), "Bullet(Clone)") > 3);
        // A long idle leaves no longer a spin-up than gatCoolLength.
        Do("up mouse0", "frames 600", "down mouse0", "frames 40");
        Assert.True(Count(Show(), "Bullet(Clone)") > 0);
        NoErrors();
    }

    [Fact]
    public void RocketHomesAndExplodesWithAreaDamage()
    {
        Start();
        Cheat("unlockall");
        Choose(4);
        Do("frames 60");
        var target = Nearest();
        Track(target, 20);
        Do("down mouse0", "frames 1", "up mouse0");
        bool exploded = false;
        float nose = 1;
        // For up to 180 frames, this keeps the smallest dot product between the rocket's nose and
        // the way to the target while they are over a unit apart and nothing has exploded.
        for (int i = 0; i < 180 && !exploded; i++)
        {
            Do("frames 1");
            exploded = Show().Contains("Explosion(Clone)");
            Transform rocket = Find<RocketController>().transform;
            Vector3 toTarget = target.transform.position - rocket.position;
            if (!exploded && toTarget.magnitude > 1)
                nose = System.Math.Min(nose, Vector3.Dot(rocket.up, toTarget.normalized));
        }
        Assert.True(exploded);
        Assert.True(nose > 0.9f, "the rocket's nose points at its target");
        Do("frames 5");
        Assert.Contains("HitText", Show());
        NoErrors();
    }

    [Fact]
    public void LaserBeamEndsOnTheEnemyAndDamagesIt()
    {
        Start();
        Cheat("unlockall");
        Choose(3);
        Do("frames 90");
        var target = Nearest();
        Track(target, 30);
        Do("down mouse0", "frames 1", "up mouse0", "frames 2");
        Vector3 end = Named("Laser").GetComponent<LineRenderer>().GetPosition(1);
        // With a radius field of 0.5, the beam's end must lie within 0.85 of the target's center;
        // the field does not take the object's scale into account.
        Assert.True((end - target.transform.position).magnitude <= target.GetComponent<CircleCollider2D>().radius * 1.5f + 0.1f);
        Assert.Matches("HitText .* text \"1\"", Show());
        // Once the first beam and its hit numbers are gone, a second beam still hits once a frame.
        Do("frames 120");
        Track(Nearest(), 30);
        Do("down mouse0", "frames 1", "up mouse0", "frames 9");
        // The count takes every HitText line, so it relies on the first beam's numbers being gone
        // after the 120 frames.
        Assert.Equal(9, Count(Show(), "HitText"));
        NoErrors();
    }

    [Fact]
    public void SniperShowsItsSightWhileChosenAndFiresOnRelease()
    {
        Start();
        Cheat("unlockall");
        // First throws if no line holds LaserSight; until slot 6 is chosen, that line has no beam.
        Assert.DoesNotContain("beam", Show().Split('\n').First(l => l.Contains("LaserSight")));
        Choose(6);
        Do("frames 90");
        var target = Nearest();
        Track(target, 30);
        Assert.Contains("beam", Show().Split('\n').First(l => l.Contains("LaserSight")));
        Do("down mouse0", "frames 1", "up mouse0", "frames 2");
        // The two leading spaces match an indented object line that begins with Sniper.
        Assert.Contains("beam", Show().Split('\n').First(l => l.Contains("  Sniper")));
        Assert.Matches("HitText .* text \"3\"", Show());
        NoErrors();
    }

    [Fact]
    public void StarChargesWhileHeldAndFiresOnlyWhenFull()
    {
        Start();
        Cheat("unlockall");
        Choose(7);
        // A 30-frame hold gives no shot and a 65-frame hold does, so a full charge comes between
        // the two.
        Do("frames 60", "down mouse0", "frames 30", "up mouse0", "frames 1");
        Assert.DoesNotContain("StarShot(Clone)", Show());
        Do("down mouse0", "frames 30");
        Assert.Matches("ReloadWheel .* red", Show());
        Do("frames 35", "up mouse0", "frames 1");
        Assert.Contains("StarShot(Clone)", Show());
        NoErrors();
    }

    [Fact]
    public void WheelOpensInSlowMotionAndSwitchesOnRelease()
    {
        Start();
        Cheat("unlockall");
        // After 20 frames of holding Q the wheel is still closed; after 40 it is open, with time
        // slowed to a tenth.
        Do("down Q", "frames 20");
        Assert.DoesNotContain("WeaponWheel", Show());
        Do("frames 20");
        Assert.Contains("WeaponWheel", Show());
        Assert.Equal(0.1f, Time.timeScale);
        Vector3 slot = Named("Slot2").transform.localPosition;
        Assert.Equal(100, Mathf.Round(slot.magnitude));
        Do("click Slot2");
        Assert.Equal(2, Find<WeaponController>().weaponWheelSelected);
        Assert.Equal(WeaponController.weaponTypes.trip, Find<WeaponController>().curType);
        // Clicking already switched the weapon; releasing Q keeps that choice and closes the
        // wheel.
        Do("up Q", "frames 1");
        Assert.Equal(WeaponController.weaponTypes.trip, Find<WeaponController>().curType);
        Assert.DoesNotContain("WeaponWheel", Show());
        NoErrors();
    }
}
