/*
 * Plays the game scene against a Node server script that the test drives by writing lines to its
 * standard input and reading its standard output. Each test instance picks a free port, starts the
 * server, waits until it prints "listening", drops earlier game output, then loads GameScene with
 * the server URL pointing at that port. Send blocks until the game has logged each sent text. The
 * tests then step frames and check the cannons, the chat list and the player states, and a
 * separate class checks PlayerStates parsing on its own.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Plays a game scene against the server stand-in, started on a free port.</summary>
public class RemotePlayTests : IDisposable
{
    readonly Process server;
    readonly StringBuilder serverOutput = new StringBuilder();

    public RemotePlayTests()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped at once so the server
        // process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.csproj"))) root = Path.GetDirectoryName(root);
        var start = new ProcessStartInfo("node", Path.Combine(root, "stubs", "server", "server.js")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["PORT"] = port.ToString();
        server = Process.Start(start);
        // The handler runs on another thread, so every access to serverOutput takes the same lock.
        server.OutputDataReceived += (sender, e) => { lock (serverOutput) serverOutput.AppendLine(e.Data); };
        server.BeginOutputReadLine();
        Assert.True(WaitFor(() => ServerSaw("listening")));
        // The returned text is dropped, so later Output reads start from the scene load.
        Output();
        Load("GameScene", manager => manager._serverURL = $"http://127.0.0.1:{port}/");
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts its own server and kills it
    /// here.
    /// </summary>
    public void Dispose() => server.Kill();

    bool ServerSaw(string text)
    {
        lock (serverOutput) return serverOutput.ToString().Contains(text);
    }

    /// <summary>Waits up to five seconds of real time, with no frame run.</summary>
    static bool WaitFor(Func<bool> done)
    {
        // Polls 500 times at 10 ms. The condition is checked once more after the loop, so a
        // success on the last sleep still counts.
        for (int wait = 0; wait < 500 && !done(); wait++) Thread.Sleep(10);
        return done();
    }

    /// <summary>Sends the lines from the server, and waits until GameManager has logged the text of each.</summary>
    string Send(params string[] lines)
    {
        string output = "";
        // Keeps everything after the first space, e.g. "message good game" gives "good game".
        string[] texts = lines.Select(line => line.Split(' ', 2)[1]).ToArray();
        foreach (string line in lines) server.StandardInput.WriteLine(line);
        // Duplicate texts each need their own logged line. For 13 "message B" lines, 13 matching
        // lines must appear.
        Assert.True(WaitFor(() => (output += Output()).Split('\n').Count(texts.Contains) == texts.Length));
        return output;
    }

    [Fact]
    public void TheGameConnectsSaysItIsTheUnityDisplayAndDisconnectsWhenTheSceneGoes()
    {
        Assert.True(WaitFor(() => ServerSaw("sent showType [\"unity\"]")));
        Application.LoadLevel("StartScene");
        Engine.Step(Dt);
        Assert.True(WaitFor(() => ServerSaw("disconnected")));
    }

    [Fact]
    public void VotesSinceTheLastFrameGoInAtTheNextFrameAsOneAddPower()
    {
        Cannon[] cannons = Find<GameManager>("GameManager").cannons.ToArray();
        Send(new[] { "message A", "message F" }.Concat(Enumerable.Repeat("message B", 13)).ToArray());
        // Votes only apply on a frame, so the charge is unchanged after Send returns.
        Assert.Equal("0", cannons[0]._chargeTxt.text);
        Engine.Step(Dt);
        Assert.Equal(new[] { "1", "0", "0", "0", "0", "1" }, cannons.Select(c => c._chargeTxt.text));
        Assert.Single(GameObject.FindGameObjectsWithTag("Bullet1"));
        Assert.Equal(3, Output().Split('\n').Count(line => line == "Sound: Charge"));
    }

    [Fact]
    public void ChatGoesOnTopOfTheListAtTheNextFrame()
    {
        UnityEngine.UI.Text list = Find<GameManager>("GameManager")._list;
        Send("message hello", "message good game");
        Assert.Equal("", list.text);
        Engine.Step(Dt);
        // The newest entry comes first, and each entry is followed by a blank line.
        Assert.Equal("good game\n\nhello\n\n", list.text);
    }

    [Fact]
    public void ChatThatArrivesWhileFramesRunIsListedOnceEach()
    {
        UnityEngine.UI.Text list = Find<GameManager>("GameManager")._list;
        string[] texts = Enumerable.Range(0, 600).Select(i => i.ToString()).ToArray();
        foreach (string text in texts) server.StandardInput.WriteLine("message " + text);
        string output = "";
        // Frames of no time run back to back while the burst comes in on the socket's thread.
        for (var clock = Stopwatch.StartNew(); !(output += Output()).Contains("\n599\n") && clock.ElapsedMilliseconds < 5000;) Engine.Step(0);
        Engine.Step(Dt);
        Assert.Equal(string.Concat(texts.Reverse().Select(text => text + "\n\n")), list.text);
    }

    [Fact]
    public void AChatEntryLongerThanTheListCutStaysAndLaterChatStillComesIn()
    {
        UnityEngine.UI.Text list = Find<GameManager>("GameManager")._list;
        string entry = new string('x', 4000);
        foreach (string text in new[] { entry, "one", "two" })
        {
            Send("message " + text);
            Engine.Step(Dt);
        }
        // The 4000-character entry stays whole at the end, and shorter entries still go on top.
        Assert.Equal("two\n\none\n\n" + entry, list.text);
    }

    [Fact]
    public void APlayerListFillsPlayerStatesWithoutAnIncompleteLastTripleAndLogsEachPlayer()
    {
        // Input is id,name,score triples. "3,Cy" has no score, so only ids 1 and 2 are stored.
        string output = Send("showPlayerList 1,Ann,5,2,Bob,7,3,Cy");
        Assert.Equal(new[] { "1", "2" }, PlayerStates.Instance.Data.Keys);
        Assert.Contains("[PlayerState: ID=1, Name=Ann, Score=5]\n[PlayerState: ID=2, Name=Bob, Score=7]\n", output);
    }
}

public class PlayerStatesTests
{
    [Fact]
    public void ARepeatedPlayerIdThrowsAndKeepsThePlayersBeforeIt()
    {
        var states = new PlayerStates();
        // The repeated id "1" throws, yet the Ann entry parsed before it remains.
        Assert.Throws<ArgumentException>(() => states.ParsePlayerStr("1,Ann,5,1,Bob,7"));
        Assert.Equal("Ann", states.Data["1"].Name);
        Assert.Single(states.Data);
    }
}
