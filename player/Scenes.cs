// The scene registry: the builder of each scene name, for Engine.scenes (null: no such scene).
using System;

public static class Scenes
{
    public static Action Builder(string name)
    {
        switch (name)
        {
            case "Scene_SplashScreen": return SplashScreenScene.Build;
            case "Scene_Loading": return LoadingScene.Build;
            case "Scene_MainMenu": return MainMenuScene.Build;
            case "Scene_Nurtering": return NurteringScene.Build;
        }
        foreach (Mission m in MissionsManager.instance.Missions)
            if (m.SceneName == name) return () => MissionScene.Build(name);
        return null;
    }
}
