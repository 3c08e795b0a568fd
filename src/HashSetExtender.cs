/*
 * Bulk add and remove extensions for HashSet, looping by index for IList and by foreach for
 * IEnumerable. HashSet.Add and Remove return false for items already present or absent, so those
 * items are skipped without error.
 */
using System.Collections.Generic;

public static class HashSetExtender
{
    public static void AddRange< T >( this HashSet< T > set, IList< T > other )
    {
        // Goes from the end; the order does not change the resulting set.
        for ( int index = other.Count - 1; index >= 0; --index )
        {
            set.Add( other[ index ] );
        }
    }

    public static void AddRange< T >( this HashSet< T > set, IEnumerable< T > other )
    {
        foreach ( T i in other )
        {
            set.Add( i );
        }
    }

    public static void RemoveRange< T >( this HashSet< T > set, IList< T > other )
    {
        for ( int index = 0; index < other.Count; ++index )
        {
            set.Remove( other[ index ] );
        }
    }

    public static void RemoveRange< T >( this HashSet< T > set, IEnumerable< T > other )
    {
        foreach ( T i in other )
        {
            set.Remove( i );
        }
    }
}
