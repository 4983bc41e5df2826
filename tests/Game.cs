// Plays the scenes that the start builds, a frame of 0.02 seconds at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public const float Dt = 0.02f;
    static readonly StringWriter output = new StringWriter();
    static readonly TextWriter console = TextWriter.Synchronized(output);

    static Game() => Console.SetOut(console);

    /// <summary>Loads the scene and runs its first frame, in which its scripts start.</summary>
    public static void Load(string scene, Action<GameManager> setup = null)
    {
        Scenes.Register();
        Application.LoadLevel(scene);
        Engine.Step(Dt);
        setup?.Invoke(Find<GameManager>("GameManager"));
        Engine.Step(Dt);
    }

    public static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / Dt); frame++) Engine.Step(Dt);
    }

    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float time = 0; time < seconds && !done(); time += Dt) Engine.Step(Dt);
        return done();
    }

    /// <summary>Types the key into the start, then runs a frame.</summary>
    public static void Type(char key, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Program.Press(key);
            Engine.Step(Dt);
        }
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>What the game wrote to the console since the last call.</summary>
    public static string Output()
    {
        lock (console)
        {
            string text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
