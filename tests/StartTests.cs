/*
 * Checks the opening of a run: after 130 frames, Wave 1 and Matter - 100 are shown, an asteroid is
 * within 20 units of the origin, and the scene has changed since frame 10.
 */
using Xunit;

public class StartTests : GameRun
{
    [Fact]
    public void FirstWaveOfAsteroidsClosesInOnThePlayer()
    {
        Start();
        Do("frames 10");
        string before = Show();
        Do("frames 120");
        string after = Show();
        Assert.Contains("text \"Wave 1\"", after);
        Assert.Contains("text \"Matter - 100\"", after);
        Assert.Contains("Asteroid(Clone)", after);
        var asteroid = Find<AsteroidController>();
        Assert.True(asteroid.transform.position.magnitude < 20);
        Assert.NotEqual(before, after);
        NoErrors();
    }
}
