/*
 * Waits until the next scene can be loaded from the stream, starts loading it once, and shows a
 * centered percentage until streaming completes.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// Set on the first frame the level can load, so LoadLevel is issued only once.
    /// </summary>
    bool loadStarted = false;
    public GUISkin skin;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (!loadStarted && Application.CanStreamedLevelBeLoaded(ProfilesManager.instance.GetNextScene())) {
            loadStarted = true;

            Application.LoadLevel(ProfilesManager.instance.GetNextScene());
        }
	}
    
    void OnGUI()
    {
        GUI.skin = skin;
        GUIStyle style = new GUIStyle(GUI.skin.GetStyle("label"));
        style.alignment = TextAnchor.MiddleCenter;

        // The cast truncates, so a stream progress of 0.456 shows as 45%.
        int progress = (int)(100 * Application.GetStreamProgressForLevel(ProfilesManager.instance.GetNextScene()));

        if (progress < 100) {
            Rect rect = new Rect(
                0, 0,
                Screen.width, Screen.height
            );

            GUI.Label(rect, "- " + progress.ToString() + "% -", style);
        }
    }
}
