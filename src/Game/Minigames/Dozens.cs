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

        public static void StartGame()
        {
            for (int i = 0; i < ContestantRolls.Length; ++i)
            {
                ContestantRolls[i] = new Roll();
                Scores[i] = 0;
            }
        }

        /// <summary>
        /// Records a contestant's roll and adds its total to their score.
        /// </summary>
        public static void RecordRoll(Contestant contestant, int total, Result result)
        {
            Roll roll = new Roll();
            roll.Total = total;
            roll.ResultType = result;
            ContestantRolls[(int)contestant] = roll;
            Scores[(int)contestant] += total;
        }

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
