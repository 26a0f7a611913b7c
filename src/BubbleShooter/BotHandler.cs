using System.Collections.Generic;

namespace BubbleShooter
{
    /// <summary>
    /// Moves and scores of the bot runs, kept across scene loads.
    /// </summary>
    public static class BotHandler
    {
        public static List<int> BotMoves;
        public static List<int> BotScores;
    }
}
