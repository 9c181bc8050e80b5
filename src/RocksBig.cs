/*
 * Spawns copies of the two big rock types at random whole-number positions, x from -10 to 9 and y
 * from -4 to 3, with this object's rotation.
 */
using UnityEngine;

public class RocksBig : MonoBehaviour
{
    public rockBig_1 rock_1;
    public rockBig_2 rock_2;
    public GameObject rock_3;
    public GameObject rock_4;
    public rockSpawner rockSpawner;

    void Start()
    {
    }
    void Update()
    {
    }
    public void spawnRock_1()
    {
        Instantiate(rock_1, new Vector2(Random.Range(-10, 10), Random.Range(-4, 4)), transform.rotation);
    }
    public void spawnRock_2()
    {
        Instantiate(rock_2, new Vector2(Random.Range(-10, 10), Random.Range(-4, 4)), transform.rotation);
    }
}
