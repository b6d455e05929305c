/*
 * Per-session flags; a fresh session starts with newGame and perfectLevel true.
 */
namespace Template.PelroNor
{
    public class GameSession
    {
        public bool timeUp;
        public bool newGame = true;
        public bool perfectLevel = true;
    }
}
