/*
 * Plays the scenes that the start builds and checks what the game leaves to see: charge texts,
 * animator triggers, sound lines on the console, tagged beam objects, the health bar's x scale,
 * the list and timer texts and the loaded level. Each test begins with Load, whose first frame
 * ends by building the scene and whose second runs its Start methods. Type then presses a key and
 * steps one 0.02 s frame, while Run and RunUntil step frames without input. Cannon n sits at x =
 * 2n - 7, y = -4, below the monster's path at y = 1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class LocalPlayTests
{
    [Fact]
    public void EnterOnTheStartMenuBeginsTheGame()
    {
        Load("StartScene");
        // Enter also calls the start menu's GameBegin, and a level load is carried out at the end
        // of the frame in which it is asked for, so one Type is enough for the new scene to be
        // built.
        Type('\n');
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("GameManager"));
    }

    [Fact]
    public void EachKeyPressAddsOnePowerAndTheTenthFires()
    {
        Load("GameScene");
        Cannon cannon = Find<Cannon>("Cannon1");
        // Drops the console text gathered while loading, so that the next Output holds only what
        // this press wrote.
        Output();
        Type('1');
        Assert.Equal("1", cannon._chargeTxt.text);
        Assert.Equal("Bump", cannon._animator.trigger);
        Assert.Contains("Sound: Charge", Output());
        // Eight more presses bring the charge to 9, one short of firing, and the tenth press then
        // fires and resets it to 0.
        Type('1', 8);
        Assert.Equal("9", cannon._chargeTxt.text);
        Assert.Null(GameObject.FindGameObjectWithTag("Bullet1"));
        Type('1');
        Assert.Equal("0", cannon._chargeTxt.text);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Bullet1"));
    }

    [Fact]
    public void ASecondShotWithinFiveSecondsIsLargeAndTheThirdIsNormalAgain()
    {
        Load("GameScene");
        Cannon cannon = Find<Cannon>("Cannon2");
        Output();
        // Ten presses fire a normal shot; the next ten fire again 10 frames, or 0.2 s, later,
        // which is inside the five-second window and so gives the large shot.
        Type('2', 10);
        Assert.True(cannon._PS.isPlaying);
        Assert.Contains("Sound: Laser\n", Output());
        Type('2', 10);
        Transform large = GameObject.FindGameObjectWithTag("Bullet2").transform;
        Assert.Equal((5f, 5f, 1f), (large.localScale.x, large.localScale.y, large.localScale.z));
        Vector3 outward = cannon.transform.position + large.up * 20;
        Assert.Equal((outward.x, outward.y), (large.position.x, large.position.y));
        Assert.NotEqual(0, large.rotation.z);
        Assert.Contains("Sound: LaserLarge", Output());
        // This third full charge also comes 0.2 s after the one before, yet it is normal, so two
        // Bullet1 beams exist together.
        Type('2', 10);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Bullet1").Length);

        // By the end of this run the first shot is 80 frames (1.6 s) old and the third 60 frames
        // (1.2 s), so only the third is left, and ten frames later it is gone too.
        Run(1.2f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Bullet1"));
        float tilt = cannon.transform.rotation.eulerAngles.z;
        Run(0.2f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet1"));
        Assert.NotEqual(tilt, cannon.transform.rotation.eulerAngles.z);
        tilt = cannon.transform.rotation.eulerAngles.z;
        Run(1);
        Assert.Equal(tilt, cannon.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void KeyAPutsJordanOnTopOfTheListWhichIsCutPast3000Characters()
    {
        Load("GameScene");
        Text list = Find<GameManager>("GameManager")._list;
        Type('a');
        Assert.Equal("Jordan\n\n", list.text);
        Type('a', 375);
        // 376 presses at 8 characters each give 3008, which is over 3000 and still uncut.
        Assert.Equal(3008, list.text.Length);
        Type('a');
        // Cut at the first newline from index 1200 on, at 1206, then the new entry goes on top.
        Assert.Equal(8 + 1206, list.text.Length);
        Assert.StartsWith("Jordan\n\nJordan", list.text);
    }

    [Fact]
    public void TheCountdownShowsOneDecimalReloadsBelowOneAndStopsOnceTheMonsterIsDead()
    {
        Load("GameScene");
        GameManager manager = Find<GameManager>("GameManager");
        Assert.Equal("59.9", manager._timer.text);
        Run(0.94f);
        // 47 more frames make 49 since loading began, 0.98 s.
        Assert.Equal("59.0", manager._timer.text);
        Run(58);
        // After 2900 more frames the text reads 1.0, and within the next two frames the scene is
        // rebuilt, as the new GameManager under the same level name shows.
        Assert.Equal("1.0", manager._timer.text);
        Run(0.04f);
        Assert.NotSame(manager, Find<GameManager>("GameManager"));
        Assert.Equal("GameScene", Application.loadedLevelName);

        Run(1);
        Find<MonsterAI>("Monster").aiState = MonsterAI.AIState.Die;
        Run(0.04f);
        string stopped = Find<GameManager>("GameManager")._timer.text;
        Run(1);
        Assert.Equal(stopped, Find<GameManager>("GameManager")._timer.text);
    }

    [Fact]
    public void TheMonsterRunsFromWaypointToWaypointAndBackToTheFirst()
    {
        Load("GameScene");
        Transform monster = GameObject.FindGameObjectWithTag("Monster").transform;
        GameObject[] wayPoints = GameObject.FindGameObjectsWithTag("WayPoint");
        // FindGameObjectsWithTag keeps scene order, so the monster is checked at x = -6, then 6,
        // then -6 again, each within 10 s.
        foreach (GameObject wayPoint in wayPoints.Append(wayPoints[0]))
            Assert.True(RunUntil(() => Vector2.Distance(monster.position, wayPoint.transform.position) < 0.5f, 10));
    }

    [Fact]
    public void AShotHurtsTheMonsterShakesItThenItSeeksCrazilyAndBack()
    {
        Load("GameScene");
        GameObject monster = GameObject.FindGameObjectWithTag("Monster");
        MonsterAI ai = monster.GetComponent<MonsterAI>();
        Transform camera = GameObject.Find("Main Camera").transform;
        Type('1', 9);
        // x = -5 is straight above Cannon1, whose Bullet1 beam is 0.5 wide and reaches from y = -4
        // to 16, so the tenth press hits; 1000 health less hurtPoint 200 leaves the bar at 0.8.
        monster.transform.position = new Vector3(-5, 1, 0);
        Output();
        Type('1');
        Assert.Equal(0.8f, GameObject.Find("healthBar").transform.localScale.x, 0.01f);
        Assert.Contains("Sound: Hit\nSound: Explosion\n", Output());
        Assert.NotNull(GameObject.Find("BloodParticle(Clone)"));
        // Out of the beam, which would hit again once the shake is over.
        monster.transform.position = new Vector3(3, 1, 0);
        Run(0.04f);
        Assert.Equal(MonsterAI.AIState.Shake, ai.aiState);
        Assert.NotEqual(-10, camera.position.z);
        Assert.True(RunUntil(() => ai.aiState == MonsterAI.AIState.CrazySeek, 1));
        Assert.Equal((0f, 0f, -10f), (camera.position.x, camera.position.y, camera.position.z));
        Assert.True(RunUntil(() => ai.aiState == MonsterAI.AIState.BasicSeek, 1.1f));
        Run(1.5f);
        Assert.Null(GameObject.Find("BloodParticle(Clone)"));
    }

    [Theory]
    [InlineData("GameScene", "GameScene2")]
    [InlineData("GameScene4", "StartScene")]
    public void TheShotThatWouldLeave100OrLessKillsAndTheNextLevelLoadsFiveSecondsLater(string level, string next)
    {
        Load(level);
        GameObject monster = GameObject.FindGameObjectWithTag("Monster");
        // 1000 less 900 leaves exactly 100, the most at which a shot still kills, so the bar shows
        // 0 rather than 0.1; x = 5 is straight above Cannon6.
        monster.GetComponent<MonsterAI>().hurtPoint = 900;
        Type('6', 9);
        monster.transform.position = new Vector3(5, 1, 0);
        Type('6');
        Assert.Equal(0, GameObject.Find("healthBar").transform.localScale.x);
        Run(0.04f);
        Assert.True(monster.GetComponent<MonsterAI>().isDie);
        Assert.Null(GameObject.Find("healthBar"));
        Assert.Null(GameObject.Find("healthBackground"));
        // Counted from the killing press, 4.94 s pass with no level change, and by 5.14 s the next
        // level is loaded, GameScene4 being followed by StartScene.
        Run(4.9f);
        Assert.Equal(level, Application.loadedLevelName);
        Run(0.2f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void TheSceneryGoesLeftForTenSecondsThenRight()
    {
        Load("GameScene");
        Transform scenery = GameObject.Find("Scenery").transform;
        // The asserted positions match one unit a second: -10 after 10 s leftward, then -5 after 5
        // s rightward.
        Run(10);
        Assert.Equal(-10, scenery.position.x, 0.1f);
        Run(5);
        Assert.Equal(-5, scenery.position.x, 0.1f);
    }

    [Fact]
    public void AFullChargeMoreThanFiveSecondsAfterAShotIsNormalAgain()
    {
        Load("GameScene");
        Type('3', 10);
        // With the typing frames, the two full charges are 265 frames (5.3 s) apart, outside the
        // five-second window.
        Run(5.1f);
        Type('3', 10);
        Assert.Null(GameObject.FindGameObjectWithTag("Bullet2"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Bullet1"));
    }

    [Fact]
    public void ALargeShotHurtsByHurtPoint2AndMakesTheMonsterFaster()
    {
        Load("GameScene");
        GameObject monster = GameObject.FindGameObjectWithTag("Monster");
        Type('6', 10);
        // The normal shot from the tenth press is 1.5 s old after this run; the following full
        // charge, still within five seconds, makes a large shot.
        Run(1.5f);
        Type('6', 9);
        monster.transform.position = new Vector3(5, 1, 0);
        Type('6');
        Assert.NotNull(GameObject.FindGameObjectWithTag("Bullet2"));
        // 1000 less hurtPoint2 100 leaves the bar at 0.9.
        Assert.Equal(0.9f, GameObject.Find("healthBar").transform.localScale.x, 0.01f);
        Assert.Equal(7, monster.GetComponent<MonsterAI>().max_carzyVelocity);
    }
}
