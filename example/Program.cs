// The host's part, which the Unity editor and player do in the real game: the scene and the frame loop.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Build calls Engine.Reset first, so each call starts from an empty scene with time and input
    /// cleared. It then wires the manager's UI references and places the hook at y = 9 with a 0.5
    /// by 0.5 collider. fishOnHook starts inactive.
    /// </summary>
    public static GameManager Build()
    {
        Engine.Reset();
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.scoreText = new GameObject("Score").AddComponent<Text>();
        manager.playButton = new GameObject("Play");
        manager.gameOver = new GameObject("Game Over");
        manager.exitbutton = new GameObject("Exit");

        var hook = new GameObject("Hook");
        hook.transform.position = new Vector3(0, 9, 0);
        hook.AddComponent<Rigidbody2D>();
        hook.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        var script = hook.AddComponent<Hook>();
        script.animator = hook.AddComponent<Animator>();
        script.fishOnHook = new GameObject("fishOnHook");
        script.fishOnHook.SetActive(false);

        // The fish (1 by 0.5) and shark (2 by 0.8) prefabs are built with prefab: true, so they
        // never join the scene themselves. Only the copies the spawners instantiate get frames and
        // collisions.
        new GameObject("generating_fish").AddComponent<generating_fish>().fishPrefabs = Prefab<fish>("fish", 1, 0.5f);
        new GameObject("generating_shark").AddComponent<generating_shark>().sharkPrefabs = Prefab<shark>("shark", 2, 0.8f);
        // Two walls stand at x = -13 and x = 13, each 1 wide and 20 tall. Anything whose collider
        // reaches past either edge overlaps one of them.
        foreach (var x in new[] { -13f, 13f })
        {
            var wall = new GameObject("Wall");
            wall.transform.position = new Vector3(x, 0, 0);
            wall.AddComponent<Wall>();
            wall.AddComponent<Collider2D>().size = new Vector2(1, 20);
        }
        return manager;
    }

    static GameObject Prefab<T>(string name, float width, float height) where T : MonoBehaviour, new()
    {
        var prefab = new GameObject(name, prefab: true);
        prefab.AddComponent<T>();
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<Collider2D>().size = new Vector2(width, height);
        return prefab;
    }
}

public static class Program
{
    static void Main()
    {
        var manager = Scene.Build();
        var clock = Stopwatch.StartNew();
        float last = 0;
        int shown = 0;
        while (true)
        {
            // Every key waiting since the last frame is drained before the frame runs, so several
            // presses are handled in one pass. p and e act only while their buttons are active, as
            // clicks would.
            while (Console.KeyAvailable)
            {
                var key = Console.ReadKey(true).KeyChar;
                if (key == ' ') Input.Press(KeyCode.Space);
                if (key == 'p' && manager.playButton.activeSelf) manager.Play();
                if (key == 'e' && manager.exitbutton.activeSelf) manager.Exit();
            }
            // deltaTime is the real time since the previous frame. The loop ends once Frame
            // returns false, which happens after Application.Quit.
            float now = (float)clock.Elapsed.TotalSeconds;
            if (!Engine.Frame(now - last)) break;
            last = now;
            // shown counts printed renders, so printing whenever now >= shown gives about one line
            // per elapsed second. For example, frames at 0.00 s, 1.01 s and 2.00 s print.
            if (now >= shown)
            {
                Console.WriteLine(Engine.Render());
                shown++;
            }
            // 1000 / 60 is integer division, 16 ms. Frames therefore come slightly faster than 60
            // per second, but the measured time still drives each frame.
            Thread.Sleep(1000 / 60);
        }
    }
}
