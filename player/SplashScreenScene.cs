// Scene_SplashScreen: the splash script, and the logo it fades in and out (a GUITexture with a blank placeholder texture).
using UnityEngine;

public static class SplashScreenScene
{
    public static void Build()
    {
        new GameObject("SplashScreen").AddComponent<SplashScreenScript>();
        GUITexture logo = new GameObject("Logo_GarsaTo").AddComponent<GUITexture>();
        logo.texture = new Texture2D(64, 64) { name = "Logo_GarsaTo" };
    }
}
