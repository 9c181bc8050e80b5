/*
 * Fires a shot that picks either the player or a rock as its target once, at spawn, and pushes
 * itself toward it. After that it drifts, wraps across the screen edges and expires like the
 * player's bullet. Start looks up the player and the rock clones by their exact names and keeps at
 * most one rock target, preferring big over middle over small. A weighted roll then decides
 * between the player and that rock. Update only counts the lifetime and wraps the position, and it
 * never steers again.
 */
using UnityEngine;

public class bulletUFOKlein : MonoBehaviour
{
    public float speed = 1f;
    public Rigidbody2D gravity;
    public Transform targetPlayer;
    public Transform targetRockBig_1;
    public Transform targetRockBig_2;
    public Transform targetRockMiddle_1;
    public Transform targetRockMiddle_2;
    public Transform targetRockSmall_1;
    public Transform targetRockSmall_2;

    public float timer;
    public float deathTime = 5f;
    void Start()
    {
        // GameObject.Find returns one active object with exactly this name, or null. Only objects
        // whose names end in (Clone), as Instantiate names them, are matched, and when several
        // clones of one rock exist only one of them is seen.
        GameObject foundPlayer = GameObject.Find("player");
        GameObject foundRockBig_1 = GameObject.Find("rockBig_1(Clone)");
        GameObject foundRockMiddle_1 = GameObject.Find("rockMiddle_1(Clone)");
        GameObject foundRockSmall_1 = GameObject.Find("rockSmall_1(Clone)");
        GameObject foundRockBig_2 = GameObject.Find("rockBig_2(Clone)");
        GameObject foundRockMiddle_2 = GameObject.Find("rockMiddle_2(Clone)");
        GameObject foundRockSmall_2 = GameObject.Find("rockSmall_2(Clone)");

        if (foundPlayer != null)
        {
            targetPlayer = foundPlayer.transform;
        }

        // At most one rock field is set. A big rock beats any middle one, a middle one beats a
        // small one, and within a size the _1 variant wins over _2. Fields are only written when a
        // match exists, so any value assigned beforehand stays.
        if (foundRockBig_1 != null || foundRockBig_2 != null)
        {
            if (foundRockBig_1 != null)
            {
                targetRockBig_1 = foundRockBig_1.transform;
            }
            else if (foundRockBig_2 != null)
            {
                targetRockBig_2 = foundRockBig_2.transform;
            }
        }
        else if (foundRockMiddle_1 != null || foundRockMiddle_2 != null)
        {
            if (foundRockMiddle_1 != null)
            {
                targetRockMiddle_1 = foundRockMiddle_1.transform;
            }
            else if (foundRockMiddle_2 != null)
            {
                targetRockMiddle_2 = foundRockMiddle_2.transform;
            }
        }
        else if (foundRockSmall_1 != null || foundRockSmall_2 != null)
        {
            if (foundRockSmall_1 != null)
            {
                targetRockSmall_1 = foundRockSmall_1.transform;
            }
            else if (foundRockSmall_2 != null)
            {
                targetRockSmall_2 = foundRockSmall_2.transform;
            }
        }

        // randTarget runs from 0 to 8, so the player is chosen for 0 to 4 (5 in 9) and a rock for
        // 5 to 8 (4 in 9). If the chosen kind has no target, no force is added at all.
        int randTarget = Random.Range(0, 9);
        if(randTarget < 5)
        {
            if(targetPlayer != null)
            {
                Vector3 directionToTargetPlayer = (targetPlayer.position - transform.position).normalized;
                // The force is added once, in the default Force mode, so the speed it produces
                // depends on speed, the body's mass and the physics step, not on speed alone.
                gravity.AddForce(directionToTargetPlayer * speed);
            }
        }
        else
        {
            // For example, with randTarget 7 and both rockBig_2(Clone) and rockMiddle_1(Clone) in
            // the scene, only targetRockBig_2 was set, so the shot heads for that big rock.
            if(targetRockBig_1 != null || targetRockBig_2 != null)
            {
                if(targetRockBig_1 != null)
                {
                    Vector3 directionToTargetRockBig_1 = (targetRockBig_1.position - transform.position).normalized;
                    gravity.AddForce(directionToTargetRockBig_1 * speed);
                }
                else if(targetRockBig_2 != null)
                {
                    Vector3 directionToTargetRockBig_2 = (targetRockBig_2.position - transform.position).normalized;
                    gravity.AddForce(directionToTargetRockBig_2 * speed);
                }
            }
            else if(targetRockMiddle_1 != null || targetRockMiddle_2 != null)
            {
                if(targetRockMiddle_1 != null)
                {
                    Vector3 directionToTargetRockMiddle_1 = (targetRockMiddle_1.position - transform.position).normalized;
                    gravity.AddForce(directionToTargetRockMiddle_1 * speed);
                }
                else if(targetRockMiddle_2 != null)
                {
                    Vector3 directionToTargetRockMiddle_2 = (targetRockMiddle_2.position - transform.position).normalized;
                    gravity.AddForce(directionToTargetRockMiddle_2 * speed);
                }
            }
            else if(targetRockSmall_1 != null || targetRockSmall_2 != null)
            {
                if(targetRockSmall_1 != null)
                {
                    Vector3 directionToTargetRockSmall_1 = (targetRockSmall_1.position - transform.position).normalized;
                    gravity.AddForce(directionToTargetRockSmall_1 * speed);
                }
                else if(targetRockSmall_2 != null)
                {
                    Vector3 directionToTargetRockSmall_2 = (targetRockSmall_2.position - transform.position).normalized;
                    gravity.AddForce(directionToTargetRockSmall_2 * speed);
                }
            }
        }
    }

    void Update()
    {
        // Lifetime and wrapping match the player's bullet: the shot is removed after deathTime
        // seconds and wraps at ±5 vertically and ±12 horizontally, one axis per frame.
        if (timer < deathTime)
        {
            timer += Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
            timer = 0;
        } 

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
