/*
 * Turns global fog off just before this camera renders and restores the saved setting right
 * afterwards.
 */
using UnityEngine;

public class CameraFogRemover : MonoBehaviour {
	private bool previousSetting;

    private void OnPreRender()
    {
        this.previousSetting = RenderSettings.fog;
        RenderSettings.fog = false;
    }
	
    private void OnPostRender()
    {
        RenderSettings.fog = this.previousSetting;
    }
}
