// The "game" scene, built in code as ../shared/SCENES.md lists it: the world's part and the screen's
// part are built first, then each sets the fields that point into the other.
static class GameScene
{
    public static void Build()
    {
        GameWorld.Build();
        GameScreen.Build();
        GameWorld.Wire();
        GameScreen.Wire();
    }
}
