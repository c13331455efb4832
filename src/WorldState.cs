public enum WorldState
{
    NONE,           // initial state - in the game is not set
    MAIN_WORLD,     // if we are in the World of base
    FRIEND_WORLD,   // if we are down in the world
    /// <summary>
    /// Value 3 is skipped: TREASURE_WORLD is pinned to 4 and TUTORIAL to 5.
    /// </summary>
    TREASURE_WORLD = 4, // we are in the world of treasure
    TUTORIAL = 5        // to make it more clear all over the place we should sit in the tutorial - the ability to interact with objects
}
