/*
 * Exposes one public Texture2D field, CollisionMap, with no behaviour.
 */
using UnityEngine;

public class LevelCollision : MonoBehaviour
{
	public Texture2D CollisionMap;
}
