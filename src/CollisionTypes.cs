/*
 * Per-object flags marking an object as enemy, player or damage dealer; the defaults mark an
 * enemy.
 */
using UnityEngine;

public class CollisionTypes : MonoBehaviour
{
	public bool bEnemy = true;
	public bool bPlayer = false;
	public bool bDoesDamage = false;
}
