// The game scene's screen: the Canvas with the HUD, menus, win, dead and quest windows, and the GameController.
static class GameScreen
{
    public static void Build()
    {
    }

    public static void Wire()
    {
    }
}
