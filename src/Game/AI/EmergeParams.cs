/*
 * Emerge parameters holding only an animation variation index, which reads 0 after construction or
 * Reset and shows in the debug text.
 */
namespace Game.AI
{
    public class EmergeParams : Onyx.AIParams
    {
        public int AnimVariation;

        public EmergeParams()
        {
            AnimVariation = 0;
        }

        public override void Reset()
        {
            AnimVariation = 0;
            base.Reset();
        }

        public override string GetDebugText()
        {
            return  "Emerge (Variation " + AnimVariation.ToString() + ")";
        }
    }
}
