// Scene_Loading: the Loading script, which shows the progress and loads the next scene.
using UnityEngine;

public static class LoadingScene
{
    public static void Build()
    {
        Loading loading = new GameObject("Loading").AddComponent<Loading>();
        loading.skin = new GUISkin { name = "LoadingSkin" };
    }
}
