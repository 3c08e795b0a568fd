/*
 * Struct key that pairs a base string with GlossaryInsertParams; two keys are equal when the
 * strings match ordinally and the Params compare equal via ==.
 */
namespace Game
{
    public struct GlossaryCacheKey : System.IEquatable<GlossaryCacheKey>
    {
        public string BaseString;
        public GlossaryInsertParams Params;

        public GlossaryCacheKey(string str, GlossaryInsertParams insertParams)
        {
            BaseString = str;
            Params = insertParams;
        }

        public override int GetHashCode()
        {
            // Combines the string hash with the params hash times 51, e.g. 10 + 3*51 = 163; a null
            // BaseString throws here.
            return BaseString.GetHashCode() + Params.GetHashCode() * 51;
        }

        public override bool Equals(object obj)
        {
            return obj is GlossaryCacheKey && Equals((GlossaryCacheKey) obj);
        }

        public bool Equals(GlossaryCacheKey other)
        {
            if (other.BaseString != BaseString)
            {
                return false;
            }

            return other.Params == Params;
        }

        public static bool operator ==(GlossaryCacheKey a, GlossaryCacheKey b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GlossaryCacheKey a, GlossaryCacheKey b)
        {
            return !a.Equals(b);
        }
    }
}
