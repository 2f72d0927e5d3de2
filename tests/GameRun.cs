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
        Time.timeScale = 1;
        Play.Start(editor);
        errorsBefore = Host.Errors.Count;
    }

    protected string Do(params string[] commands) => string.Concat(commands.Select(Play.Run));

    protected string Show() => Play.Run("show");

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>What no script may do: throw in a frame.</summary>
    protected void NoErrors() => Assert.Empty(Host.Errors.Skip(errorsBefore));
}
