/*
 * Controls the player's ship: W thrusts, A and D turn, Space fires, and E teleports it to a random
 * spot after a short pause off screen. A shared timer gives a three-second grace after start,
 * after each hit and after nextLvL. During that grace the ship can neither shoot nor lose a life.
 * Rocks report points through addScore. When the last life is lost, the ship is removed, the
 * game-over screen is shown and the score is written to PlayerPrefs if it beats the stored high
 * score.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerScript : MonoBehaviour
{
    public float speed = 1f;
    public float speedRotation = 5f;
    public bool canShootBullet = true;
    public Rigidbody2D grafity;
    public GameObject bullet;
    public GameObject gameOverScreen;

    public float bulletTimer;
    public int bulletCount;
    public float bulletTimeout;
    public float timer;

    public Text livesText;
    public int lives = 3;
    public bool gameOver = false;

    public int score = 0;
    public Text scoreText;

    public int highScore = 0;
    public Text highScoreText;

    public bool tp;
    public float timerTP;
    public float TPTimeOut = 1f;

    void Start()
    {
        highScore = LoadHighScore();
        highScoreText.text = highScore.ToString();
    }

    void Update()
    {
        // timer stops counting once it reaches 3 seconds. Both shooting and taking damage need
        // timer >= 3, so setting it back to 0 restarts the grace period.
        if(timer < 3f)
        {
            timer += Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.W))
        {
            MoveInDirection();
        }
        if (Input.GetKey(KeyCode.D))
        {
            grafity.rotation -= speedRotation * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.A))
        {
            grafity.rotation += speedRotation * Time.deltaTime;
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            grafity.linearVelocity = Vector2.zero;
            tp = true;
        }

        if (Input.GetKeyDown(KeyCode.Space) & canShootBullet & timer >= 3f)
        {
            spawnBullet();
            bulletCount++;
        }
        // After a shot the gun stays locked until bulletTimer reaches bulletTimeout. For example,
        // with bulletTimeout 0.5 the next shot is possible half a second later, and a timeout of 0
        // unlocks the gun in the same frame.
        if (bulletCount == 1)
        {
            canShootBullet = false;
            if (bulletTimer < bulletTimeout)
            {
                bulletTimer += Time.deltaTime;
            }
            else
            {
                canShootBullet = true;
                bulletTimer = 0;
                bulletCount = 0;
            }
        }

        // While teleporting, the ship is held at (30, 0), outside the wrap range, for TPTimeOut
        // seconds. It is then placed at a random whole-number position with x from -10 to 9 and y
        // from -5 to 4.
        if (tp == true)
        {
            if(timerTP < TPTimeOut)
            {
                timerTP += Time.deltaTime;
                transform.position = new Vector2(30, 0);
            }
            else
            {
                int randWidth = Random.Range(-10, 10);
                int randHeight = Random.Range(-5, 5);
                tp = false;
                timerTP = 0;
                transform.position = new Vector2 (randWidth, randHeight);
            }
        }
        // Wrapping is skipped during a teleport, because otherwise the held x of 30 would be
        // wrapped to -10.
        if(tp == false)
        {
            if (transform.position.y > 5)
            {
                transform.position = new Vector2(transform.position.x, -5);
            }
            else if (transform.position.y < -5)
            {
                transform.position = new Vector2(transform.position.x, 5);
            }
            else if (transform.position.x > 10)
            {
                transform.position = new Vector2(-10, transform.position.y);
            }
            else if (transform.position.x < -10)
            {
                transform.position = new Vector2(10, transform.position.y);
            }
        }
    }

    public void MoveInDirection()
    {
        Vector2 forwardDirection = transform.up;
        // Thrust is added to the current velocity on every frame W is held, so the speed keeps
        // growing; no cap or drag is applied here.
        grafity.linearVelocity = grafity.linearVelocity + (forwardDirection * speed * Time.deltaTime);
    }

    public void spawnBullet()
    {
        Instantiate(bullet, transform.position, transform.rotation);
    }

    public void addScore(int scoreLocal)
    {
        score = score + scoreLocal;
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// The score is compared with the high score loaded in Start, and the highScore field and its
    /// text are left unchanged.
    /// </summary>
    void SaveHighScore(int score)
    {
        if (score > highScore)
        {
            PlayerPrefs.SetInt("HighScore", score);
            PlayerPrefs.Save();
            Debug.Log("Neuer Highscore: " + score);
        }
    }

    int LoadHighScore()
    {
        // PlayerPrefs.GetInt returns 0 when the key has never been saved.
        return PlayerPrefs.GetInt("HighScore");
    }

    public void nextLvL()
    {
        transform.position = new Vector2 (0, 0);
        grafity.linearVelocity = new Vector2(0, 0);
        grafity.rotation = 0f;
        timer = 0;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 6 || collision.gameObject.layer == 7)
        {
            // Layers 6 and 7 cost a life only outside the grace period. The ship is reset to the
            // centre, stopped and turned upright, which also restarts the grace.
            if (timer >= 3f)
            {
                lives--;
                livesText.text = lives.ToString();
                transform.position = new Vector2(0, 0);
                grafity.linearVelocity = new Vector2(0, 0);
                grafity.rotation = 0f;
                timer = 0f;
                if (lives == 0)
                {
                    // Destroy takes effect at the end of the frame, so the lines after it still
                    // run and the score is saved.
                    gameOverScreen.SetActive(true);
                    Destroy(gameObject);
                    gameOver = true;
                    SaveHighScore(score);
                }
            }
        }
    }
}
