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
            // Compares each field with the field's own Equals, called on the argument's values.
            return ((((tuple != null) && tuple.First.Equals(this.First)) && tuple.Second.Equals(this.Second)) && tuple.Third.Equals(this.Third));
        }

        /// <summary>
        /// Weights 17, 31 and 37 make swapped values hash differently. For (1, 2, 3) the hash is 17
        /// + 62 + 111 = 190. Overflow wraps unless compiled as checked.
        /// </summary>
        public override int GetHashCode() => 
            ((((0x11 * this.First.GetHashCode()) + (0x1f * this.Second.GetHashCode())) + (0x25 * this.Third.GetHashCode())));
    }
}
