/*
 * Drives the smallest rock: it drifts on a fixed random diagonal, spins, and wraps at ±6
 * vertically and ±13 horizontally. It is removed on a hit without splitting. A layer 3 hit gives
 * the player 100 points, while a layer 7 hit removes it for nothing.
 */
using UnityEngine;

public class rockSmall_1 : MonoBehaviour
{
    public float randSpeed;
    public float speedMin = 1f;
    public float speedMax = 3f;
    public Rigidbody2D gravity;
    public rockSpawner rockSpawner;
    public playerScript player;

    public float randPlusMinus;
    public float randX;
    public float randY;
    public float randRotate;

    void Start()
    {
        // Objects tagged rockSpawner and player must exist; if either is missing, GetComponent is
        // called on null and throws.
        rockSpawner = GameObject.FindGameObjectWithTag("rockSpawner").GetComponent<rockSpawner>();
        player = GameObject.FindGameObjectWithTag("player").GetComponent<playerScript>();

        randPlusMinus = Random.Range(0, 9);
        // Speed is a float from speedMin to speedMax. x and y are whole numbers that share a sign,
        // either -4 to -2 or 1 to 3. For example, (2, 1) at speed 3 gives (6, 3) units per second.
        randSpeed = Random.Range(speedMin, speedMax);
        randRotate = Random.Range(-15, 15);
        if (randPlusMinus < 5)
        {
            randX = Random.Range(-4, -1);
            randY = Random.Range(-4, -1);
        }
        else
        {
            randX = Random.Range(1, 4);
            randY = Random.Range(1, 4);
        }
    }

    void Update()
    {
        if(randPlusMinus < 5)
        {
            gravity.linearVelocity = new Vector2(randX, randY) * randSpeed;
        }
        else
        {
            gravity.linearVelocity = new Vector2(randX, randY) * randSpeed;
        }
        gravity.rotation += randRotate * Time.deltaTime;

        // Because of the else-if chain, only one axis of the wrap rectangle is checked per frame.
        if (transform.position.y > 6)
        {
            transform.position = new Vector2(transform.position.x, -6);
        }
        else if (transform.position.y < -6)
        {
            transform.position = new Vector2(transform.position.x, 6);
        }
        else if (transform.position.x > 13)
        {
            transform.position = new Vector2(-13, transform.position.y);
        }
        else if (transform.position.x < -13)
        {
            transform.position = new Vector2(13, transform.position.y);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 3)
        {
            Destroy(gameObject);
            player.addScore(100);
        }
        if(collision.gameObject.layer == 7)
        {
            Destroy(gameObject);
        }
    }
}
