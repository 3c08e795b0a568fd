namespace Game.Minigames
{
    /// <summary>
    /// State of the Orlan's Head throwing game as its scripts play it: the rounds played, each
    /// contestant's latest result and their hits. The contestant with more hits is winning.
    /// </summary>
    public static class OrlansHead
    {
        public enum Result
        {
            NONE,
            MISS,
            HIT,
        }

        public static int RoundCount = 0;
        public static Result[] ContestantResults = new Result[] { Result.NONE, Result.NONE };
        public static int[] Hits = new int[2];

        public static bool WinnerIs(Contestant contestant)
        {
            int other = contestant == Contestant.PLAYER ? (int)Contestant.OPPONENT : (int)Contestant.PLAYER;
            return Hits[(int)contestant] > Hits[other];
        }

        public static bool IsTied()
        {
            return Hits[(int)Contestant.PLAYER] == Hits[(int)Contestant.OPPONENT];
        }
    }
}
