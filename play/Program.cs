// The start: a console host that does the Unity editor's and player's part over the stand-in in stubs/.
// It builds the scenes in code, plays frames of 1/60 s from the lines typed on standard input
// and prints a line of the screen after each of them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Register must run first, because LoadScene calls the builder stored under the scene's
        // name and throws KeyNotFoundException if there is none.
        Register();
        SceneManager.LoadScene("Menu");
        string line;
        // The quit flag is checked before each read, so once a line calls Application.Quit, no
        // further line is read.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // A rejected line prints nothing, and neither does the line that quit, so an input of
            // just "quit" prints nothing at all.
            if (Play(line) && !Application.quitRequested)
            {
                Console.WriteLine(Screen());
            }
        }
    }

    public static void Register()
    {
        SceneManager.builders["Menu"] = () => new GameObject("menu").AddComponent<logicScipt>();
        SceneManager.builders["SampleScene"] = BuildGame;
    }

    // `[frames] [keys...]`, or `start` or `quit` for the buttons on the screen.
    public static bool Play(string line)
    {
        // Repeated spaces are dropped, so an empty line has no words and plays one frame with no
        // keys.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && (words[0] == "start" || words[0] == "quit"))
        {
            // Only active objects are searched. In the game scene the only logicScipt sits on
            // gameOverScreen, which is built inactive, so the buttons are found there only once it
            // is activated.
            logicScipt buttons = Object.FindObjectOfType<logicScipt>();
            if (buttons == null)
            {
                Console.Error.WriteLine("no " + words[0] + " button on this screen");
                return false;
            }
            if (words[0] == "start")
            {
                buttons.startGame();
            }
            else
            {
                buttons.stopGame();
            }
            return true;
        }
        // int.TryParse writes 0 to frames when the first word is not a number, so the loop relies
        // on counted rather than this 1: "W" plays 1 frame, "30 W" plays 30, and "0" or "-2" plays
        // none.
        int frames = 1;
        bool counted = words.Length > 0 && int.TryParse(words[0], out frames);
        HashSet<KeyCode> keys = new HashSet<KeyCode>();
        foreach (string word in words.Skip(counted ? 1 : 0))
        {
            // The letter test stops numbers from being read as keys, since Enum.TryParse also
            // accepts numeric strings; case is ignored, so "space" gives KeyCode.Space.
            if (!char.IsLetter(word[0]) || !Enum.TryParse(word, true, out KeyCode key))
            {
                Console.Error.WriteLine("unknown word: " + word);
                return false;
            }
            keys.Add(key);
        }
        for (int i = 0; i < (counted ? frames : 1); i++)
        {
            // The keys count as held in every frame but as pressed only in the first, so "30
            // Space" gives a single GetKeyDown.
            Input.held = keys;
            Input.pressed = i == 0 ? keys : new HashSet<KeyCode>();
            Engine.Frame(1f / 60);
        }
        return true;
    }

    public static string Screen()
    {
        string screen = SceneManager.GetActiveScene().name;
        if (screen == "Menu")
        {
            return "Menu: start or quit";
        }
        // The ship part is left out once the player object is gone or inactive.
        GameObject ship = GameObject.Find("player");
        if (ship != null)
        {
            screen += $" ship {ship.transform.position.x:0.0} {ship.transform.position.y:0.0} angle {ship.GetComponent<Rigidbody2D>().rotation:0}";
        }
        foreach (string label in new[] { "score", "lives", "highScore" })
        {
            screen += $" {label} {GameObject.Find(label).GetComponent<Text>().text}";
        }
        if (GameObject.Find("gameOverScreen") != null)
        {
            screen += " GAME OVER";
        }
        // The layers come from BuildGame: 6 for rocks, 3 for player bullets and 7 for UFO bullets.
        // Prefab templates are never in Engine.objects, so only clones are counted, inactive ones
        // included.
        return screen + $" rocks {Count(6)} bullets {Count(3)} ufo bullets {Count(7)}";
    }

    static int Count(int layer) => Engine.objects.Count(o => o.layer == layer);

    // What the editor's SampleScene and prefabs hold.
    static void BuildGame()
    {
        // The bullet, the rocks and the UFO bullet are prefabs, kept out of the scene and only
        // copied by Instantiate; the ship, the labels, gameOverScreen, RocksBig and rockSpawner
        // are live.
        bullet shot = Body<bullet>("bullet", 3, 0.1f, out Rigidbody2D shotBody);
        shot.grafity = shotBody;
        shot.speed = 12f;
        shot.deathTime = 1f;

        // dynamic sets the rock scripts' fields by name at run time, so a wrong name throws only
        // when the scene is built.
        dynamic small_1 = Rock<rockSmall_1>(0.3f), small_2 = Rock<rockSmall_2>(0.3f);
        dynamic middle_1 = Rock<rockMiddle_1>(0.6f), middle_2 = Rock<rockMiddle_2>(0.6f);
        dynamic big_1 = Rock<rockBig_1>(1f), big_2 = Rock<rockBig_2>(1f);
        // Big rocks point at the middle templates and middle rocks at the small ones. Instantiate
        // leaves these links as they are, because they are not objects of the GameObject being
        // cloned.
        foreach (dynamic middle in new[] { middle_1, middle_2 })
        {
            middle.speedMin = 0.3f;
            middle.speedMax = 1.2f;
            middle.rockSmall_1 = small_1;
            middle.rockSmall_2 = small_2;
        }
        foreach (dynamic small in new[] { small_1, small_2 })
        {
            small.speedMin = 0.5f;
            small.speedMax = 1.5f;
        }
        foreach (dynamic big in new[] { big_1, big_2 })
        {
            big.rockMiddle_1 = middle_1;
            big.rockMiddle_2 = middle_2;
        }

        playerScript ship = Body<playerScript>("player", 0, 0.4f, out Rigidbody2D shipBody, false);
        ship.gameObject.tag = "player";
        ship.grafity = shipBody;
        ship.bullet = shot.gameObject;
        ship.speed = 6f;
        ship.speedRotation = 180f;
        ship.bulletTimeout = 0.4f;
        ship.scoreText = Label("score", "0");
        ship.livesText = Label("lives", "3");
        ship.highScoreText = Label("highScore", "0");
        // It is live but inactive, so Find, FindObjectOfType and the frame loop all skip it.
        ship.gameOverScreen = new GameObject("gameOverScreen");
        ship.gameOverScreen.AddComponent<logicScipt>();
        ship.gameOverScreen.SetActive(false);

        RocksBig rocksBig = new GameObject("RocksBig").AddComponent<RocksBig>();
        rockSpawner spawner = new GameObject("rockSpawner").AddComponent<rockSpawner>();
        spawner.gameObject.tag = "rockSpawner";
        spawner.rocksBig = rocksBig;
        spawner.player = ship;
        rocksBig.rock_1 = big_1;
        rocksBig.rock_2 = big_2;
        rocksBig.rockSpawner = spawner;

        bulletUFOKlein ufo = Body<bulletUFOKlein>("bulletUFOKlein", 7, 0.15f, out Rigidbody2D ufoBody);
        ufo.gravity = ufoBody;
        ufo.speed = 240f;
        Object.Instantiate(ufo, new Vector2(-11.5f, 4.5f), ufo.transform.rotation);
    }

    /// <summary>
    /// Each body gets Transform, Rigidbody2D and Collider2D and then T, which makes T its only
    /// MonoBehaviour and the result of GetComponent&lt;MonoBehaviour&gt;.
    /// </summary>
    static T Body<T>(string name, int layer, float radius, out Rigidbody2D body, bool prefab = true) where T : MonoBehaviour, new()
    {
        GameObject thing = new GameObject(name, prefab);
        thing.layer = layer;
        body = thing.AddComponent<Rigidbody2D>();
        thing.AddComponent<Collider2D>().radius = radius;
        return thing.AddComponent<T>();
    }

    static dynamic Rock<T>(float radius) where T : MonoBehaviour, new()
    {
        // The object is named after the class and put on layer 6, so its clones are called, for
        // example, "rockBig_1(Clone)", which are the names rockSpawner looks for.
        dynamic rock = Body<T>(typeof(T).Name, 6, radius, out Rigidbody2D body);
        rock.gravity = body;
        return rock;
    }

    static Text Label(string name, string text)
    {
        Text label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }
}
