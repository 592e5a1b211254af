// Placeholder so that the player compiles: the developer of the mission scenes replaces this whole file with the real builder.
public static class MissionScene
{
    public static void Build(string sceneName) { }
}
