/*
 * Drives a big rock: it drifts on a fixed random diagonal, spins, and wraps around a frame
 * slightly larger than the player's. When hit, it splits into one rockMiddle_1 and one
 * rockMiddle_2. A hit from layer 3 also gives the player 20 points, while a layer 7 hit splits it
 * without points.
 */
using UnityEngine;

public class rockBig_1 : MonoBehaviour
{
    public float randSpeed = 100f;
    public Rigidbody2D gravity;
    public rockSpawner rockSpawner;
    public playerScript player;
    public rockMiddle_1 rockMiddle_1;
    public rockMiddle_2 rockMiddle_2;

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

        // Integer ranges exclude their maximum. randPlusMinus is 0 to 8, so x and y are both -4 to
        // -2 for 0 to 4, or both 1 to 3 otherwise. randRotate is -15 to 14 degrees per second, and
        // randSpeed is a float from 0.25 to 1.
        randPlusMinus = Random.Range(0, 9);
        randRotate = Random.Range(-15, 15);
        randSpeed = Random.Range(0.25f, 1f);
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
            // Velocity is reset every frame, so the course never changes. For example, randX 2,
            // randY 3 and randSpeed 0.5 give (1, 1.5) units per second.
            gravity.linearVelocity = new Vector2(randX, randY) * randSpeed;
        }
        else
        {
            gravity.linearVelocity = new Vector2(randX, randY) * randSpeed;
        }
        gravity.rotation += randRotate * Time.deltaTime;

        if (transform.position.y > 7)
        {
            transform.position = new Vector2(transform.position.x, -7);
        }
        else if (transform.position.y < -7)
        {
            transform.position = new Vector2(transform.position.x, 7);
        }
        else if (transform.position.x > 14)
        {
            transform.position = new Vector2(-14, transform.position.y);
        }
        else if (transform.position.x < -14)
        {
            transform.position = new Vector2(14, transform.position.y);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 3)
        {
            Destroy(gameObject);
            Instantiate(rockMiddle_1, transform.position, transform.rotation);
            Instantiate(rockMiddle_2, transform.position, transform.rotation);
            player.addScore(20);
        }
        if(collision.gameObject.layer == 7)
        {
            Destroy(gameObject);
            Instantiate(rockMiddle_1, transform.position, transform.rotation);
            Instantiate(rockMiddle_2, transform.position, transform.rotation);
        }
    }
}
