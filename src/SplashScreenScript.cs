/*
 * Plays a logo splash sequence driven by a step counter that Update advances, then requests the
 * main menu through the loading scene. Start sets the step to 4 and makes the second logo fully
 * transparent, so the sequence fades it in, holds it for displayTime, fades it out and then loads.
 */
using UnityEngine;

public class SplashScreenScript : MonoBehaviour
{
    public float displayTime = 3.0f;
    public float alphaTime = 0.5f;

    private int numUpdate;

    private GUITexture logoFocus;
    private GUITexture logoDD;

    /// <summary>
    /// Shared by both fades, so each fade starts from where the previous one left off.
    /// </summary>
    private float alphaLevel;
    private float timeOut;

    private int step = 0; // 0 = fadeIn 1st logo,  1 = play video 1st logo, 2 = fadeOut 1st logo, 4 = fadeIn 2nd logo, 5 = pause 2nd logo, 6 = fadeOut 2nd logo


    void Start()
    {
        GameObject go = GameObject.Find("Logo_Focus");

        step = 4;
        go = GameObject.Find("Logo_GarsaTo");

        if (go)
        {
            logoDD = (GUITexture)go.GetComponent("GUITexture");

            if (logoDD)
            {
                logoDD.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            }
        }

    }

    void Update()
    {
        numUpdate++;
        if (numUpdate < 10) //first frames of play get skipped by loading
        {
            return;
        }

        switch (step)
        {
            case 0:
                fadeIn(logoFocus);
                if (!((MovieTexture)logoFocus.texture).isPlaying)
                {
                    ((MovieTexture)logoFocus.texture).Play();
                }

                break;
            case 1:
                if (!((MovieTexture)logoFocus.texture).isPlaying)
                {
                    step++;
                }
                break;
            // Step 3 has no work and only passes on to step 4.
            case 3:
                step++;
                break;
            case 5:
                // fadeIn sets timeOut to displayTime when the fade-in completes.
                timeOut -= Time.deltaTime;
                if (timeOut <= 0f)
                {
                    step++;

                }
                break;
            case 2:
                fadeOut(logoFocus);
                break;
            case 4:
                fadeIn(logoDD);
                break;
            case 6:
                fadeOut(logoDD);
                break;
            default:
                // Loading is requested once; while it is in progress this last step does nothing.
                if (!Application.isLoadingLevel)
                {
                    ProfilesManager.instance.SetNextScene("Scene_MainMenu");
                    Application.LoadLevel("Scene_Loading");
                }
                break;
        }
    }

    /// <summary>
    /// Alpha rises to 0.5, not 1. With alphaTime 0.5 each second adds 2, so the cap is reached
    /// after 0.25 s, then the next step starts with a fresh timeOut.
    /// </summary>
    void fadeIn(GUITexture texture)
    {
        // increasing alpha
        alphaLevel += Time.deltaTime / alphaTime;
        if (alphaLevel >= 0.5f)
        {
            // we are done increasing alpha, just play
            alphaLevel = 0.5f;
            step++;
            timeOut = displayTime;
        }

        texture.color = new Color(0.5f, 0.5f, 0.5f, alphaLevel);
    }

    /// <summary>
    /// Falls at the same rate as fadeIn, so from 0.5 it takes the same 0.25 s with the default
    /// values.
    /// </summary>
    void fadeOut(GUITexture texture)
    {
        alphaLevel -= Time.deltaTime / alphaTime;
        if (alphaLevel <= 0f)
        {
            // we are done decreasing alpha
            alphaLevel = 0f;
            step++;
        }

        texture.color = new Color(0.5f, 0.5f, 0.5f, alphaLevel);
    }
}
