/*
 * These tests drive the scene without a window: each builds it through Scene.Build, advances
 * Engine.Frame in 1/60 s steps, and then checks positions, active flags, score text and time
 * scale. A WebSocket server on local port 1122 plays the glove, and Glove broadcasts a reading to
 * every connected client between frames until a condition holds. Objects are placed by
 * instantiating the spawners' prefabs at a chosen point. Alive then tells whether such an object
 * is still in the scene.
 */
using System;
using System.Threading;
using UnityEngine;
using WebSocketSharp.Server;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so every test stays in this one class, run one at a time.
public class GameTests
{
    const float Step = 1f / 60;
    /// <summary>
    /// The server starts once in the static constructor and is never stopped, so it serves every
    /// test. GloveService adds no behaviour; it only opens the "/" path so that Broadcast has
    /// clients to reach.
    /// </summary>
    static readonly WebSocketServer glove = new WebSocketServer("ws://localhost:1122");

    class GloveService : WebSocketBehavior { }

    static GameTests()
    {
        glove.AddWebSocketService<GloveService>("/");
        glove.Start();
    }

    /// <summary>
    /// The first frame runs Awake and Start. The Space press in the second frame is what starts the
    /// round, since loading leaves the time scale at 0.
    /// </summary>
    static GameManager Play()
    {
        var manager = Scene.Build();
        Engine.Frame(Step);
        Input.Press(KeyCode.Space);
        Engine.Frame(Step);
        return manager;
    }

    static void Run(float seconds)
    {
        // Run(0.1f) gives about six frames. Float rounding in t can add one more.
        for (float t = 0; t < seconds; t += Step) Engine.Frame(Step);
    }

    // The glove streams its reading between frames until done holds.
    static void Glove(string reading, Func<bool> done)
    {
        // At most 500 tries of 10 ms each bound the wait to roughly five seconds of real time. The
        // sleep gives the socket time to deliver a reading before the frame that reads it.
        for (int i = 0; i < 500 && !done(); i++)
        {
            glove.WebSocketServices.Broadcast(reading);
            Thread.Sleep(10);
            Engine.Frame(Step);
        }
        // The final check turns a timeout into a test failure instead of a silent pass.
        Assert.True(done());
    }

    static T Await<T>(float seconds)
    {
        // Waiting stops at the first frame where an active T exists. It gives null only if none
        // appears within the given seconds of frames.
        for (float t = 0; t < seconds && Object.FindObjectOfType<T>() == null; t += Step) Engine.Frame(Step);
        return Object.FindObjectOfType<T>();
    }

    static Hook Hook => Object.FindObjectOfType<Hook>();
    static Vector3 At(Component script) => script.gameObject.transform.position;
    static GameObject FishPrefab => Object.FindObjectOfType<generating_fish>().fishPrefabs;
    static GameObject SharkPrefab => Object.FindObjectOfType<generating_shark>().sharkPrefabs;

    static GameObject Put(GameObject prefab, Vector3 at)
    {
        var obj = Object.Instantiate(prefab);
        obj.transform.position = at;
        return obj;
    }

    /// <summary>
    /// Every GameObject carries a Transform, so finding this one among active objects' components
    /// means the object is still in the scene. A destroyed object leaves at the end of the frame
    /// that destroyed it.
    /// </summary>
    static bool Alive(GameObject obj) => Array.IndexOf(Object.FindObjectsOfType<Transform>(), obj.transform) >= 0;

    [Fact]
    public void SpaceStartsOneRoundFromThePausedLoad()
    {
        var manager = Scene.Build();
        Run(5);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<fish>());
        Input.Press(KeyCode.Space);
        Engine.Frame(Step);
        Assert.Equal("Score0", manager.scoreText.text);
        Assert.False(manager.playButton.activeSelf || manager.gameOver.activeSelf || manager.exitbutton.activeSelf);
        manager.IncreaseScore();
        Input.Press(KeyCode.Space);
        Engine.Frame(Step);
        Assert.Equal("Score1", manager.scoreText.text);
    }

    [Fact]
    public void GloveReadingsLowerAndRaiseTheHook()
    {
        Play();
        // The three readings differ in form: bracketed with fractions, a non-number first field,
        // and all zeros. Each is expected to move the hook the way its condition states.
        Glove("[100,100,100,100,100,0.1,0.2,0.3]", () => At(Hook).y < 5);
        var y = At(Hook).y;
        Glove("x,0,0,0,0,0,0,0", () => At(Hook).y < y - 1);
        y = At(Hook).y;
        Glove("0,0,0,0,0,0,0,0", () => At(Hook).y > y);
    }

    [Fact]
    public void AFishCaughtOnTheLoweredHookScoresAboveTheWater()
    {
        var manager = Play();
        Glove("100,100,100,100,100,0,0,0", () => At(Hook).y < 1);
        var caught = Put(FishPrefab, At(Hook));
        Run(0.1f);
        Assert.False(Alive(caught));
        Assert.True(Hook.fishOnHook.activeSelf);
        // While one fish is held, a second fish at the hook is left alive.
        var second = Put(FishPrefab, At(Hook));
        Run(0.1f);
        Assert.True(Alive(second));
        Glove("0,0,0,0,0,0,0,0", () => At(Hook).y > 8);
        Assert.Equal("Score0", manager.scoreText.text);
        // The score only changes after the hook has risen above y = 8, which the previous Glove
        // call waited for.
        Glove("0,0,0,0,0,0,0,0", () => manager.scoreText.text == "Score1");
        Assert.True(At(Hook).y > 8.5);
    }

    [Fact]
    public void FishSpawnAtTheSidesAndAWallRemovesThem()
    {
        Play();
        var spawned = At(Await<fish>(4));
        Assert.Equal(10, Math.Abs(spawned.x));
        Assert.InRange(spawned.y, -4.56f, -0.55f);
        var atWall = Put(FishPrefab, At(Object.FindObjectOfType<Wall>()));
        Run(0.1f);
        Assert.False(Alive(atWall));
    }

    [Fact]
    public void SharksSpawnAtTheSidesEatFishAndAWallRemovesThem()
    {
        Play();
        var shark = At(Await<shark>(12));
        Assert.Equal(11.16f, Math.Abs(shark.x));
        var eaten = Put(FishPrefab, shark);
        var atWall = Put(SharkPrefab, At(Object.FindObjectOfType<Wall>()));
        Run(0.1f);
        Assert.False(Alive(eaten) || Alive(atWall));
    }

    [Fact]
    public void ASharkAtTheHookEndsTheRoundAndTakesTheHeldFish()
    {
        var manager = Play();
        Glove("100,100,100,100,100,0,0,0", () => At(Hook).y < 1);
        Put(FishPrefab, At(Hook));
        Run(0.1f);
        manager.IncreaseScore();
        Put(SharkPrefab, At(Hook));
        Run(0.1f);
        Assert.True(manager.playButton.activeSelf && manager.gameOver.activeSelf && manager.exitbutton.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<shark>());
        Assert.False(Hook.fishOnHook.activeSelf);
        // This fish is placed after game over, and the Play round must clear it within one frame.
        Put(FishPrefab, new Vector3(5, -2, 1));
        manager.Play();
        Engine.Frame(Step);
        Assert.Null(Object.FindObjectOfType<fish>());
        Assert.Equal("Score0", manager.scoreText.text);
        // The eaten fish is no longer held, so the next one is taken.
        var next = Put(FishPrefab, At(Hook));
        Run(0.1f);
        Assert.False(Alive(next));
        // Space mid-round after the Play button keeps the round going.
        manager.IncreaseScore();
        Input.Press(KeyCode.Space);
        Engine.Frame(Step);
        Assert.Equal("Score1", manager.scoreText.text);
    }

    [Fact]
    public void ExitAfterGameOverEndsTheFrameLoop()
    {
        var manager = Play();
        manager.GameOver();
        // GameOver alone keeps the loop going; only Exit makes Frame return false.
        Assert.True(Engine.Frame(Step));
        manager.Exit();
        Assert.False(Engine.Frame(Step));
    }
}
