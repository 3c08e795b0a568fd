namespace Game.Minigames
{
    /// <summary>
    /// State of the Dozens dice game as its scripts play it: each contestant's latest roll and
    /// running score. The contestant with the higher score is winning.
    /// </summary>
    public static class Dozens
    {
        public enum Result
        {
            NONE,
            TALKERS,
        }

        public class Roll
        {
            public int Total;
            public Result ResultType;
        }

        public static Roll[] ContestantRolls = new Roll[] { new Roll(), new Roll() };
        public static int[] Scores = new int[2];

        public static bool WinnerIs(Contestant contestant)
        {
            int other = contestant == Contestant.PLAYER ? (int)Contestant.OPPONENT : (int)Contestant.PLAYER;
            return Scores[(int)contestant] > Scores[other];
        }

        public static bool IsTied()
        {
            return Scores[(int)Contestant.PLAYER] == Scores[(int)Contestant.OPPONENT];
        }
    }
}
