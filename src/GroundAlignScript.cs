/*
 * Snaps the object onto the ground once at start by casting a ray down from 500 units above, then
 * removes this component.
 */
using UnityEngine;

public class GroundAlignScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        RaycastBelow();
        Destroy(this);
    }

    public void RaycastBelow()
    {
        RaycastHit[] hits = Physics.RaycastAll(transform.position + new Vector3(0, 500, 0), -Vector3.up);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.CompareTag("Walkable"))
            {
                transform.position = hit.point;
                break;
            }
            // Terrain hits move the object but keep scanning for a Walkable hit.
            if (hit.collider is TerrainCollider)
            {
                transform.position = hit.point;
            }
        }
    }
}
