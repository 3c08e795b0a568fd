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

        public static void StartGame()
        {
            RoundCount = 0;
            for (int i = 0; i < ContestantResults.Length; ++i)
            {
                ContestantResults[i] = Result.NONE;
                Hits[i] = 0;
            }
        }

        /// <summary>
        /// Records a contestant's throw; the round count goes up with the player's throw.
        /// </summary>
        public static void RecordThrow(Contestant contestant, Result result)
        {
            ContestantResults[(int)contestant] = result;
            if (result == Result.HIT)
            {
                ++Hits[(int)contestant];
            }
            if (contestant == Contestant.PLAYER)
            {
                ++RoundCount;
            }
        }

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
