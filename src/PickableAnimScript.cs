/*
 * Spins the object about the vertical axis at 100 degrees per second. When vertical is set, it
 * also bobs its local height around 1.2 by up to 0.2, starting from a random phase.
 */
using UnityEngine;

public class PickableAnimScript : MonoBehaviour {
    public bool vertical;
    float m_FloatingAngleRef;
    void Awake () {
        m_FloatingAngleRef = 0.0f + Random.value * Mathf.PI * 2.0f;
    }
	void Update () {
        transform.Rotate(-Vector3.up * Time.deltaTime * 100.0f);
        if (vertical)
        {
            m_FloatingAngleRef -= Time.deltaTime;
            transform.localPosition = new Vector3(transform.localPosition.x, 1.2f + Mathf.Sin(m_FloatingAngleRef) / 5.0f, transform.localPosition.z);
        }
    }
}
