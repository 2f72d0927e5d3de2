/*
 * Drives the running game through GameRun's script steps and checks dropped matter, enemy reuse
 * from the pool, the following and shaking camera, the turning and pulsing decorations, the
 * lightning rod beam and the muzzle flash. Each test calls Start first. It then advances frames
 * with Do and reads state through Find, Active, Named and Show. It ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameRun
{
    [Fact]
    public void DeadEnemiesDropMatterThatFliesToThePlayerAndAddsItsAmount()
    {
        Start();
        // Easymode blocks damage to the player, as the easymode test shows, so asteroid hits
        // cannot end the run during the long waits below.
        Cheat("easymode");
        Do("frames 100");
        var asteroids = Active<AsteroidController>();
        float dropped = asteroids.Sum(a => a.matterDrop);
        Cheat("kill");
        Do("frames 40");
        var pieces = Active<MatterController>();
        // A kill must yield pieces of both sizes, 1 and 10. Together they must hold at least the
        // summed matterDrop of the asteroids read before the kill.
        Assert.Contains(pieces, m => m.matterAmt == 1);
        Assert.Contains(pieces, m => m.matterAmt == 10);
        float amount = pieces.Sum(m => m.matterAmt);
        Assert.True(amount >= dropped);
        // The pool brings a dead asteroid back: it stays.
        var waves = Find<WaveController>();
        // Pointing toSpawn at the first asteroid prefab makes GetEnemyObj hand back a pooled
        // object, and that object must be one of the asteroids killed above.
        waves.toSpawn = waves.aseteroidEnemies[0];
        EnemyController reused = waves.GetEnemyObj();
        Assert.Contains(reused, asteroids);
        reused.transform.position = new Vector3(20, 0, 0);
        reused.gameObject.SetActive(true);
        Do("frames 30");
        Assert.True(reused.gameObject.activeSelf);
        Do("frames 200");
        Assert.DoesNotContain(pieces, m => m.gameObject.activeSelf);
        // By now every piece has reached the player, so the text shows the starting 100 plus the
        // collected amount; with 25 collected it reads Matter - 125.
        Assert.Contains($"text \"Matter - {100 + amount}\"", Show());
        // Killed again, it drops its matter again.
        reused.TakeDamage(999);
        Do("frames 40");
        Assert.True(Active<MatterController>().Sum(m => m.matterAmt) >= reused.matterDrop);
        NoErrors();
    }

    [Fact]
    public void CameraFollowsThePlayerAndShakesOnAHit()
    {
        Start();
        var camera = Camera.main.transform;
        var player = Find<PlayerController>();
        player.transform.position = new Vector3(3, 2, 0);
        Do("frames 120");
        Assert.Equal(3, camera.position.x, 1);
        Assert.Equal(2, camera.position.y, 1);
        Vector3 still = camera.position;
        player.TakeDamage(1);
        Do("frames 1");
        // One frame after a hit, the camera must already be more than 0.01 away from its resting
        // point.
        Assert.True((camera.position - still).magnitude > 0.01f);
        NoErrors();
    }

    [Fact]
    public void DecorationsTurnAndPulseAndTheRodShowsItsBeamForHalfASecond()
    {
        Start();
        float moon = Named("Moon").transform.rotation.eulerZ;
        Vector3 outline = Named("Outline").transform.localScale;
        Do("mouse 1000 600", "frames 10");
        // Ten frames add 5 degrees to the moon's z angle, checked to one decimal.
        Assert.Equal(moon + 5, Named("Moon").transform.rotation.eulerZ, 1);
        Assert.NotEqual(outline.x, Named("Outline").transform.localScale.x);
        Do("click RodButton", "frames 1");
        LineRenderer rod = Named("LightningRod").GetComponent<LineRenderer>();
        Assert.Contains("LightningRod", Show());
        Vector3 mouse = Camera.main.ScreenToWorldPoint(new Vector3(1000, 600, 0));
        // The beam's second point sits at the mouse position converted to world space.
        Assert.Equal(mouse.x, rod.GetPosition(1).x, 2);
        Assert.Equal(mouse.y, rod.GetPosition(1).y, 2);
        // The beam is still shown after 28 frames and gone after 31, which brackets the half
        // second.
        Do("frames 27");
        Assert.Contains("LightningRod", Show());
        Do("frames 3");
        Assert.DoesNotContain("LightningRod", Show());
        NoErrors();
    }

    [Fact]
    public void EachShotFlashesOnceAtTheBarrel()
    {
        Start();
        Do("mouse 640 700", "frames 10", "down mouse0", "frames 1", "up mouse0");
        // One press and release must give exactly one flash line, and that flash is gone within 8
        // frames.
        Assert.Single(Show().Split('\n'), l => l.StartsWith("MuzzleFlash(Clone)"));
        Do("frames 8");
        Assert.DoesNotContain("MuzzleFlash(Clone)", Show());
        NoErrors();
    }
}
