// Placeholder so that the player compiles: the developer of Scene_Nurtering replaces this whole file with the real builder.
public static class NurteringScene
{
    public static void Build() { }
}
