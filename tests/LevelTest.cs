using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's level, with its own prefs file.</summary>
public abstract class LevelTest : System.IDisposable
{
    protected Level Level;
    readonly string _prefs = System.IO.Path.GetTempFileName();

    protected LevelTest() : this(false) { }
    protected LevelTest(bool tutorial)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1); // the same orders and pay every run
        PlayerPrefs.Path = _prefs;
        Level = Level.Build(tutorial);
        Engine.Step(0.1f);
    }

    /// <summary>Quits and starts the level again on the same prefs, as a second run of the game does.</summary>
    protected Level Restart(bool tutorial = false)
    {
        Engine.Quit();
        Engine.Reset();
        PlayerPrefs.Path = _prefs;
        Level = Level.Build(tutorial);
        Engine.Step(0.1f);
        return Level;
    }

    protected void Walk(Vector3 to)
    {
        var player = Level.Player.transform;
        for (var t = 0f; t < 30 && (to - player.position).magnitude > 0.3f; t += 0.1f)
        {
            var d = to - player.position;
            d.y = 0;
            Level.Stick.Direction = d.magnitude > 1 ? d.normalized : d;
            Engine.Step(0.1f);
        }
        Level.Stick.Direction = Vector3.zero;
        Engine.Step(0.1f);
    }

    public void Dispose() { Engine.Reset(); System.IO.File.Delete(_prefs); }
}
