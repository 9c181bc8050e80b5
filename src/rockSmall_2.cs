/*
 * Reuses rockSmall_1's behaviour under a separate type, so its clones get their own name.
 */
using UnityEngine;

public class rockSmall_2 : rockSmall_1
{
}
