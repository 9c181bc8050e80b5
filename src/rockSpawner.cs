/*
 * Spawns the first two big rocks at Start. On any frame where no active rock clone has one of the
 * six names, it calls the player's nextLvL and spawns two more.
 */
using UnityEngine;

public class rockSpawner : MonoBehaviour
{
    public RocksBig rocksBig;
    public playerScript player;

    void Start()
    {
        rocksBig.spawnRock_1();
        rocksBig.spawnRock_2();
    }

    void Update()
    {
        string[] rocks = { "rockBig_1(Clone)", "rockBig_2(Clone)", "rockMiddle_1(Clone)", "rockMiddle_2(Clone)", "rockSmall_1(Clone)", "rockSmall_2(Clone)" };
        foreach (string rock in rocks)
        {
            if (GameObject.Find(rock) != null)
            {
                return;
            }
        }
        player.nextLvL();
        rocksBig.spawnRock_1();
        rocksBig.spawnRock_2();
    }
}
