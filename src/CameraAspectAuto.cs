using UnityEngine;

public class CameraAspectAuto : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        this.camera.aspect = 4f / 3f;
    }

}
