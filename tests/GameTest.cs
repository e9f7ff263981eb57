using System;
using System.IO;
using UnityEngine;

// Each test builds the scene through the example host in its own data folder. The game keeps
// its singletons in statics, so the tests run one at a time (xunit.runner.json).
public abstract class GameTest : IDisposable
{
    protected readonly Host host;
    readonly string dir = Path.Combine(Path.GetTempPath(), "stall-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        UnityEngine.Random.InitState(7);
        host = new Host(dir);
    }

    protected GameManager gm => GameManager._instance;
    protected UiManager um => UiManager._instance;
    protected T Get<T>(int i = 0) where T : Component => host.scene.Get<T>(i);
    protected void Do(params string[] lines) { foreach (var l in lines) host.Do(l); }

    // a new game of this difficulty, as the start screen's buttons start it
    protected void NewGame(int difficulty = 0) => Do("click UiManager.Difficulty_choose 0", "click GameManager.Star " + difficulty);

    public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }
}
