/*
 * A mutable three-field tuple with value equality, so instances compare and hash by their fields
 * rather than by reference.
 */
namespace Game
{
    using System;

    [Serializable]
    public class Tuple<A, B, C>
    {
        public A First;
        public B Second;
        public C Third;

        public Tuple(A First, B Second, C Third)
        {
            this.First = First;
            this.Second = Second;
            this.Third = Third;
        }

        public override bool Equals(object obj)
        {
            Tuple<A, B, C> tuple = obj as Tuple<A, B, C>;
            // object.Equals handles null fields, so two tuples whose First fields are both null
            // still match.
            return ((((tuple != null) && object.Equals(tuple.First, this.First)) && object.Equals(tuple.Second, this.Second)) && object.Equals(tuple.Third, this.Third));
        }

        /// <summary>
        /// Null fields contribute zero, which keeps the hash consistent with Equals.
        /// </summary>
        public override int GetHashCode() => 
            ((((0x11 * (this.First == null ? 0 : this.First.GetHashCode())) + (0x1f * (this.Second == null ? 0 : this.Second.GetHashCode()))) + (0x25 * (this.Third == null ? 0 : this.Third.GetHashCode()))));
    }
}
