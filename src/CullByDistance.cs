/*
 * Hides an object's renderers while the main camera is farther than CullDistance and shows them
 * again once it comes back within range, comparing squared distances each frame so no square root
 * is needed for the test. Distance is measured from the renderer's bounds centre when the object
 * has its own renderer, otherwise from its transform position. When distanceScale is set, objects
 * within range are also rescaled between nearLocalScale and farLocalScale. RecursiveApply attaches
 * the component down a hierarchy.
 */
using UnityEngine;

public class CullByDistance : MonoBehaviour
{
    public float CullDistance = 200.0f;

    public float farLocalScale = 8f;
    public float nearLocalScale = 1.5f;
    public bool distanceScale = false;

    private float sqCullDistance;

    public bool m_ObjectVisionEnabled = true;

    private float diffScale; // Precalcul : farLocalScale - nearLocalScale

    /// <summary>
    /// Derives the squared threshold and the scale span from the public fields, so later edits to
    /// those fields need this to be called again.
    /// </summary>
    private void SetCullDistance(float dist)
    {
        this.sqCullDistance = CullDistance * CullDistance;
        diffScale = farLocalScale - nearLocalScale;
    }

    void Start()
    {
        this.SetCullDistance(this.CullDistance);
    }

    void Update()
    {
        if (Camera.main)
        {
            float sqDist;
            if (renderer)
            {
                Bounds localBounds = renderer.bounds;
                Vector3 camVec = localBounds.center - Camera.main.transform.position;
                sqDist = camVec.sqrMagnitude;
            }
            else
                sqDist = (gameObject.transform.position - Camera.main.transform.position).sqrMagnitude;
            // Distance
            if (sqDist > sqCullDistance && m_ObjectVisionEnabled)
            {
                if (renderer)
                    renderer.enabled = false;
                else
                {
                    Component[] meshRenderer = GetComponentsInChildren(typeof(Renderer));
                    foreach (Renderer renderer in meshRenderer)
                        renderer.enabled = false;
                }
                // Tracking the current state means renderers are toggled only when the distance
                // crosses the threshold, not every frame.
                m_ObjectVisionEnabled = false;
            }
            else if (sqDist <= sqCullDistance && !m_ObjectVisionEnabled)
            {
                if (renderer)
                    renderer.enabled = true;
                else
                {
                    Component[] meshRenderer = GetComponentsInChildren(typeof(Renderer));
                    foreach (Renderer renderer in meshRenderer)
                        renderer.enabled = true;
                }
                m_ObjectVisionEnabled = true;
            }

            if (sqDist <= sqCullDistance)
            {
                // Echelle
                if (distanceScale)
                {
                    // With the defaults and a distance of 100, the ratio 10000/40000 is 0.25 and
                    // its root is 0.5, so the scale is 1.5 + 6.5 × 0.5 = 4.75.
                    float myScale = nearLocalScale + diffScale * (float)System.Math.Sqrt(sqDist / sqCullDistance);
                    transform.localScale = new Vector3(myScale, myScale, myScale);

                }
            }
        }
    }

    static public void RecursiveApply(GameObject object_)
    {
        if (object_ == null)
            return;
        if (object_.renderer != null)
            if (object_.GetComponent(typeof(CullByDistance)) == null)
                object_.AddComponent(typeof(CullByDistance));
        foreach (Transform child in object_.transform)
        {
            RecursiveApply(child.gameObject);
        }
    }
}
