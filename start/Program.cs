// The start: does the host's part that the Unity engine does. It registers the scene list, builds each
// scene's objects in code, steps the frames in real time, turns typed keys into input and shows the
// screen as a status line once a second.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register() => Engine.Register(("StartScene", StartScene), ("GameScene", () => GameScene(1)),
        ("GameScene2", () => GameScene(2)), ("GameScene3", () => GameScene(3)), ("GameScene4", () => GameScene(4)));

    static void Common()
    {
        new GameObject("Main Camera").transform.position = new Vector3(0, 0, -10);
        new GameObject("SoundManager").AddComponent<SoundManager>();
    }

    static void StartScene()
    {
        Common();
        new GameObject("StartMenu").AddComponent<StartMenu>();
    }

    /// <summary>The monster runs along y = 1 between waypoints at x = -6 and 6, over six cannons at y = -4 that point up.</summary>
    static void GameScene(float level)
    {
        Common();
        var monster = new GameObject("Monster") { tag = "Monster" };
        monster.transform.position = new Vector3(0, 1, 0);
        MonsterAI ai = monster.AddComponent<MonsterAI>();
        ai.levelName = level;
        ai.MAX_HEALTH = 1000;
        ai.hurtPoint = 200;
        ai.hurtPoint2 = 100;
        ai.animator = monster.AddComponent<Animator>();
        ai.bloodParticle = Engine.Prefab(new GameObject("BloodParticle")).AddComponent<BloodParticle>().transform;
        monster.AddComponent<Collider2D>().size = new Vector2(2, 2);
        new GameObject("healthBar");
        new GameObject("healthBackground");
        foreach (float x in new[] { -6f, 6f })
            new GameObject("WayPoint") { tag = "WayPoint" }.transform.position = new Vector3(x, 1, 0);
        // Beams along the cannon's up axis: Bullet1 from the cannon up, Bullet2 (scale 5, 20 units out) both ways.
        GameObject bullet1 = Bullet("Bullet1", new Vector2(0.5f, 20), new Vector2(0, 10)), bullet2 = Bullet("Bullet2", new Vector2(0.2f, 8), new Vector2(0, 0));
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager._serverURL = "http://127.0.0.1:8080/";
        manager._list = manager.gameObject.AddComponent<Text>();
        manager._timer = manager.gameObject.AddComponent<Text>();
        manager.cannons = Enumerable.Range(0, 6).Select(id => Cannon(id, bullet1, bullet2)).ToList();
        new GameObject("Scenery").AddComponent<Move>();
    }

    static GameObject Bullet(string name, Vector2 size, Vector2 offset)
    {
        GameObject bullet = Engine.Prefab(new GameObject(name));
        bullet.AddComponent<Bullet>();
        Collider2D beam = bullet.AddComponent<Collider2D>();
        beam.size = size;
        beam.offset = offset;
        return bullet;
    }

    static Cannon Cannon(int id, GameObject bullet1, GameObject bullet2)
    {
        Cannon cannon = new GameObject("Cannon" + (id + 1)).AddComponent<Cannon>();
        cannon.transform.position = new Vector3(2 * id - 5, -4, 0);
        cannon._ID = id;
        cannon._keycode = KeyCode.Alpha1 + id;
        cannon._rotatable = true;
        cannon._animator = cannon.gameObject.AddComponent<Animator>();
        cannon._chargeTxt = cannon.gameObject.AddComponent<Text>();
        cannon._chargeTxt.text = "0";
        cannon._PS = cannon.gameObject.AddComponent<ParticleSystem>();
        cannon._laserBall = new GameObject("LaserBall");
        cannon._laserBall2 = new GameObject("LaserBall2");
        cannon._laserBall.SetActive(false);
        cannon._laserBall2.SetActive(false);
        cannon._bulletPrefab = bullet1;
        cannon._bulletPrefab2 = bullet2;
        return cannon;
    }
}

public static class Program
{
    static readonly ConcurrentQueue<char> keys = new ConcurrentQueue<char>();

    public static void Main()
    {
        Scenes.Register();
        Application.LoadLevel(0);
        new Thread(ReadKeys) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; ; frame++)
        {
            // One typed key a frame, so that keys piped in all at once are each pressed.
            if (keys.TryDequeue(out char key)) Press(key);
            Engine.Step(1f / 60);
            if (frame % 60 == 0) Console.WriteLine(Status());
            Thread.Sleep(Math.Max(0, frame * 1000 / 60 - (int)clock.ElapsedMilliseconds));
        }
    }

    static void ReadKeys()
    {
        for (int key; (key = Console.IsInputRedirected ? Console.In.Read() : Console.ReadKey(true).KeyChar) >= 0;) keys.Enqueue((char)key);
    }

    /// <summary>1 to 6 press Alpha1 to Alpha6, a presses A, and Enter presses Return and the start menu's Begin button.</summary>
    public static void Press(char key)
    {
        if (key >= '1' && key <= '6') Engine.Press(KeyCode.Alpha1 + (key - '1'));
        else if (key == 'a') Engine.Press(KeyCode.A);
        else if (key == '\r' || key == '\n')
        {
            Engine.Press(KeyCode.Return);
            GameObject.Find("StartMenu")?.GetComponent<StartMenu>().GameBegin();
        }
    }

    static string Status()
    {
        GameManager manager = GameObject.Find("GameManager")?.GetComponent<GameManager>();
        if (manager == null) return Application.loadedLevelName + " | Begin: press Enter";
        MonsterAI monster = GameObject.FindGameObjectWithTag("Monster").GetComponent<MonsterAI>();
        string state = monster.isDie ? "dead" : $"{monster.aiState}, health {GameObject.Find("healthBar").transform.localScale.x:F2}";
        return $"{Application.loadedLevelName} | timer {manager._timer.text} | charge {string.Join(" ", manager.cannons.Select(c => c._chargeTxt.text))}"
            + $" | monster {state} | list: {manager._list.text.Split('\n')[0]}";
    }
}
