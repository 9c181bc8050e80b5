/*
 * Moves a bullet straight along its facing at a constant speed and wraps it across the screen
 * edges. It is removed after deathTime seconds or when it touches a collider on layer 6.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{
    public float speed = 1f;
    public Rigidbody2D grafity;

    public float timer;
    public float deathTime = 5f;
    void Start()
    {
        
    }

    void Update()
    {
        if (timer < deathTime)
        {
            timer += Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
            timer = 0;
        }

        // Velocity is overwritten every frame from transform.up, so any velocity change from
        // physics is undone on the next frame.
        Vector2 forwardDirection = transform.up;
        grafity.linearVelocity = forwardDirection * speed;

        // Because of the else-if chain, only one axis is wrapped per frame; y wraps at ±5 and x at
        // ±12.
        if (transform.position.y > 5)
        {
            transform.position = new Vector2(transform.position.x, -5);
        }
        else if (transform.position.y < -5)
        {
            transform.position = new Vector2(transform.position.x, 5);
        }
        else if (transform.position.x > 12)
        {
            transform.position = new Vector2(-12, transform.position.y);
        }
        else if (transform.position.x < -12)
        {
            transform.position = new Vector2(12, transform.position.y);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            Destroy(gameObject);
        }
    }
}
