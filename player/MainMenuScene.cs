// Placeholder so that the player compiles: the developer of Scene_MainMenu replaces this whole file with the real builder.
public static class MainMenuScene
{
    public static void Build() { }
}
