/*
 * Drives the game through Program.Play on a freshly built SampleScene in each test, then checks
 * the scene's objects, scripts and labels directly. The constructor points PlayerPrefs at a new
 * temp file, clears the quit flag and rebuilds the scene; parallel runs are off because the
 * engine, input and PlayerPrefs state is static. Park moves the spawned rocks out of play,
 * collisions are staged by putting two objects at one spot and playing frames, and Run feeds
 * Program.Main a whole input and returns what it printed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Tests of what the game does, played through play's scenes, keys and frames.
public class GameTests
{
    public GameTests()
    {
        // Each test gets a fresh temp file, and PlayerPrefs rereads its values whenever the path
        // changes, so no high score carries over between tests.
        PlayerPrefs.path = Path.GetTempFileName();
        Application.quitRequested = false;
        Program.Register();
        // LoadScene clears Engine.objects first, so each test starts from a newly built scene.
        SceneManager.LoadScene("SampleScene");
    }

    static playerScript Ship => GameObject.Find("player")?.GetComponent<playerScript>();
    static Rigidbody2D ShipBody => GameObject.Find("player").GetComponent<Rigidbody2D>();
    static int Count(string name) => Engine.objects.Count(o => o.name == name);
    static void Play(string line) => Assert.True(Program.Play(line));

    // After the rocks have started: stops them in a row above the field, out of the way of the ship and its bullets, and removes the UFO bullet.
    static GameObject[] Park()
    {
        Object.Destroy(GameObject.Find("bulletUFOKlein(Clone)"));
        GameObject[] rocks = Engine.objects.Where(o => o.layer == 6).ToArray();
        for (int i = 0; i < rocks.Length; i++)
        {
            ((dynamic)rocks[i].GetComponent<MonoBehaviour>()).randSpeed = 0f;
            rocks[i].transform.position = new Vector2(3 * i - 12, 6.5f);
        }
        return rocks;
    }

    static string Run(string input)
    {
        StringWriter output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Program.Main();
        return output.ToString();
    }

    [Fact]
    public void MenuStartLoadsTheGameWithTwoBigRocksAndQuitEnds()
    {
        // screens[0] comes from "start" and screens[1] from the frame after it. The rocks are
        // counted after that frame because rockSpawner.Start, which spawns them, runs only inside
        // a frame.
        string[] screens = Run("start\n1\n").Split('\n');
        Assert.StartsWith("SampleScene ship 0.0 0.0 angle 0 score 0 lives 3", screens[1]);
        Assert.Equal(1, Count("rockBig_1(Clone)"));
        Assert.Equal(1, Count("rockBig_2(Clone)"));
        // Quit stops the loop before "1" is read, so the output is empty and the flag stays set.
        Assert.Equal("", Run("quit\n1\n"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ShipThrustsAlongItsFacingTurnsAndWraps()
    {
        Play("30 W");
        Assert.True(Ship.transform.position.y > 0.5f);
        Assert.Equal(0, Ship.transform.position.x, 0.001);
        // With speedRotation 180 from BuildGame, the expected angles fit 180° a second: 0.5 s of A
        // gives 90, then 1 s of D gives 90 - 180 = -90.
        Play("30 A");
        Assert.Equal(90, ShipBody.rotation, 0.01);
        Play("60 D");
        Assert.Equal(-90, ShipBody.rotation, 0.01);
        Play("30 W");
        Assert.True(ShipBody.linearVelocity.x > 2);
        // x 10.5 lies beyond the field, and after one frame the ship is expected on the far side,
        // below -9.
        Ship.transform.position = new Vector2(10.5f, 0);
        Play("1");
        Assert.True(Ship.transform.position.x < -9);
    }

    [Fact]
    public void HyperspaceStopsHidesAndReturnsTheShipInsideTheField()
    {
        Play("20 W");
        Play("1 E");
        Assert.Equal(0, ShipBody.linearVelocity.y);
        Play("50");
        Assert.Equal(30, Ship.transform.position.x);
        Play("20");
        Assert.InRange(Ship.transform.position.x, -10, 10);
        Assert.InRange(Ship.transform.position.y, -5, 5);
    }

    [Fact]
    public void ShootingWaitsForTheStartAndTheTimeoutAndBulletsDie()
    {
        Play("2");
        Park();
        // The first shot is expected to be refused; 180 frames (3 s) later one fires, straight up
        // from x 0.
        Play("1 Space");
        Assert.Equal(0, Count("bullet(Clone)"));
        Play("180");
        Play("1 Space");
        Play("10");
        GameObject shot = GameObject.Find("bullet(Clone)");
        Assert.True(shot.transform.position.y > 1);
        Assert.Equal(0, shot.transform.position.x, 0.001);
        // With bulletTimeout 0.4 s (24 frames), a shot 10 frames after the last one is refused and
        // one after 30 more frames is allowed; with deathTime 1 s (60 frames), 70 frames clear
        // both bullets.
        Play("1 Space");
        Assert.Equal(1, Count("bullet(Clone)"));
        Play("30");
        Play("1 Space");
        Assert.Equal(2, Count("bullet(Clone)"));
        Play("70");
        Assert.Equal(0, Count("bullet(Clone)"));
    }

    [Fact]
    public void BulletsSplitBigIntoMiddleIntoSmallRocksForPoints()
    {
        Play("2");
        AssertRockSpeedsIgnoreFrameTime();
        Park();
        Shoot("rockBig_1(Clone)");
        // The expected points are 20 for the big rock, then 50 more for a middle one (70) and 100
        // more for a small one (170).
        Assert.Equal(20, Ship.score);
        Assert.Equal(0, Count("rockBig_1(Clone)"));
        Assert.Equal(1, Count("rockMiddle_1(Clone)"));
        Assert.Equal(1, Count("rockMiddle_2(Clone)"));
        Assert.Equal(0, Count("bullet(Clone)"));
        Play("1");
        AssertRockSpeedsIgnoreFrameTime();
        Park();
        Shoot("rockMiddle_1(Clone)");
        Assert.Equal("70", GameObject.Find("score").GetComponent<Text>().text);
        Assert.Equal(1, Count("rockSmall_1(Clone)"));
        Assert.Equal(1, Count("rockSmall_2(Clone)"));
        Play("1");
        Assert.All(Engine.objects.Where(o => o.name.StartsWith("rockSmall")), o => Assert.NotEqual(0, o.GetComponent<Rigidbody2D>().linearVelocity.x));
        AssertRockSpeedsIgnoreFrameTime();
        Park();
        Shoot("rockSmall_2(Clone)");
        Assert.Equal(170, Ship.score);
        // Three rocks remain: the untouched big one, and the middle and small ones that were not
        // shot.
        Assert.Equal(3, Engine.objects.Count(o => o.layer == 6));
    }

    // Rocks drift at a speed per second: a longer frame moves them further, not faster.
    static void AssertRockSpeedsIgnoreFrameTime()
    {
        GameObject[] rocks = Engine.objects.Where(o => o.layer == 6).ToArray();
        Vector2[] speeds = rocks.Select(o => o.GetComponent<Rigidbody2D>().linearVelocity).ToArray();
        // This frame of 1/30 s is twice the usual step, and the velocities must come out
        // unchanged.
        Engine.Frame(1f / 30);
        Assert.Equal(speeds, rocks.Select(o => o.GetComponent<Rigidbody2D>().linearVelocity));
    }

    static void Shoot(string name)
    {
        GameObject rock = GameObject.Find(name);
        rock.transform.position = new Vector2(5, -3);
        // Clones the ship's bullet prefab onto the rock, so the next frame finds them overlapping.
        Object.Instantiate(Ship.bullet, rock.transform.position, rock.transform.rotation);
        Play("1");
    }

    [Fact]
    public void RocksCostLivesUntilGameOverWhichSavesABeatenHighScore()
    {
        Play("2");
        GameObject rock = Park()[0];
        playerScript ship = Ship;
        // 500 beats the high score of 0 from the empty temp file, so game over is expected to save
        // it.
        ship.addScore(500);
        for (int lives = 2; lives >= 0; lives--)
        {
            // In each round, a hit right after the reset is expected to leave lives unchanged,
            // while a hit after 180 frames costs one life and puts the ship back at x 0.
            Hit(rock);
            Assert.Equal(lives + 1, ship.lives);
            Play("180");
            Hit(rock);
            Assert.Equal(lives, ship.lives);
            Assert.Equal(0, ship.transform.position.x);
        }
        Assert.Null(GameObject.Find("player"));
        Assert.NotNull(GameObject.Find("gameOverScreen"));
        Assert.Contains("HighScore=500", File.ReadAllText(PlayerPrefs.path));
        // After start and one frame, the high-score label is expected to show the 500 read back
        // from the file.
        Play("start");
        Play("1");
        Assert.Equal("500", GameObject.Find("highScore").GetComponent<Text>().text);
    }

    void Hit(GameObject rock)
    {
        Vector3 parked = rock.transform.position;
        // Both the ship and the rock are put at (2, 1) for two frames, then the rock goes back to
        // where it was parked.
        Ship.transform.position = rock.transform.position = new Vector2(2, 1);
        Play("2");
        rock.transform.position = parked;
    }

    [Fact]
    public void ClearingTheFieldResetsTheShipAndBringsANewWave()
    {
        Play("1");
        Play("30 A");
        Ship.timer = 3;
        foreach (GameObject rock in Park())
        {
            // Destroy removes the rocks only at the end of the next frame, so rockSpawner finds
            // the field empty in the frame after that.
            Object.Destroy(rock);
        }
        Play("2");
        Assert.Equal(0, ShipBody.rotation);
        Assert.True(Ship.timer < 3);
        Assert.Equal(1, Count("rockBig_1(Clone)"));
        Assert.Equal(1, Count("rockBig_2(Clone)"));
    }

    [Fact]
    public void UfoBulletHuntsTheShipOrARockAndBreaksRocksWithoutPoints()
    {
        Play("2");
        GameObject placed = GameObject.Find("bulletUFOKlein(Clone)");
        placed.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Vector3[] from = { new Vector2(-8, 0), new Vector2(-8, -3) };
        GameObject[] ufos = from.Select(f => Object.Instantiate(placed, f, placed.transform.rotation)).ToArray();
        Park();
        Play("1");
        Vector3 rock = GameObject.Find("rockBig_1(Clone)").transform.position;
        for (int i = 0; i < 2; i++)
        {
            Vector3 flight = ((Vector3)ufos[i].GetComponent<Rigidbody2D>().linearVelocity).normalized;
            // Each UFO bullet must fly along the unit vector toward the ship or toward the rock,
            // within 0.001.
            Assert.True((flight - (Ship.transform.position - from[i]).normalized).magnitude < 0.001f || (flight - (rock - from[i]).normalized).magnitude < 0.001f);
        }
        GameObject.Find("rockBig_1(Clone)").transform.position = ufos[0].transform.position;
        Play("1");
        Assert.Equal(0, Count("rockBig_1(Clone)"));
        Assert.Equal(2, Count("rockMiddle_1(Clone)") + Count("rockMiddle_2(Clone)"));
        Assert.Equal(0, Ship.score);
        Assert.DoesNotContain(ufos[0], Engine.objects);
        Ship.timer = 3;
        ufos[1].transform.position = Ship.transform.position;
        Play("1");
        Assert.Equal(2, Ship.lives);
    }
}
