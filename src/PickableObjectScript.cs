/*
 * DestroyAll destroys this script's whole game object.
 */
using UnityEngine;

public class PickableObjectScript : MonoBehaviour
{
	public void DestroyAll()
	{
		Destroy(gameObject);
	}
}
