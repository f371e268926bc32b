// The game scene's world: ground, spawn areas, player, animals and their pool, allies, missions, quests.
static class GameWorld
{
    public static void Build()
    {
    }

    public static void Wire()
    {
    }
}
