using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example: the scene it builds, driven with its typed commands.
/// </summary>
public abstract class GameRun
{
    int errorsBefore;

    protected void Start(bool editor = false)
    {
        // Nothing stays held from an earlier run.
        foreach (string key in new[] { "mouse0", "mouse1", "Q", "C", "O", "L", "E", "K", "P", "BackQuote" })
            Play.Run("up " + key);
        if (Host.SceneObjects.Count > 0) Do("frames 2");
        Time.timeScale = 1;
        Play.Start(editor);
        errorsBefore = Host.Errors.Count;
    }

    protected string Do(params string[] commands) => string.Concat(commands.Select(Play.Run));

    protected string Show() => Play.Run("show");

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>The components of that type on active scene objects.</summary>
    protected static T[] Active<T>() where T : Component =>
        Host.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    protected static GameObject Named(string name) => Host.SceneObjects.First(g => g.name == name);

    /// <summary>Opens the console with C, O, L and E held, and enters the code.</summary>
    protected void Cheat(string code) =>
        Do("down C", "down O", "down L", "down E", "frames 1", "up C", "up O", "up L", "up E", "type CheatInput " + code, "frames 1");

    protected void AimAt(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y));
    }

    /// <summary>Holds Q until the wheel opens, clicks the slot and releases Q.</summary>
    protected void Choose(int slot) => Do("down Q", "frames 40", "click Slot" + slot, "up Q", "frames 1");

    /// <summary>Runs frames with the mouse kept on the target.</summary>
    protected void Track(Component target, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            AimAt(target.transform.position);
            Do("frames 1");
        }
    }

    /// <summary>What no script may do: throw in a frame.</summary>
    protected void NoErrors() => Assert.Empty(Host.Errors.Skip(errorsBefore));
}
