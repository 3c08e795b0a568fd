/*
 * Runs an enumerator to its end at once, throwing away each yielded value.
 */
using System.Collections;

namespace Onyx
{
    public static class CoroutineUtils
    {
#pragma warning disable 168
        public static void ExecuteAll( IEnumerator coroutine )
        {
            while( coroutine.MoveNext() ){}
        }
#pragma warning restore 168
    }
}
