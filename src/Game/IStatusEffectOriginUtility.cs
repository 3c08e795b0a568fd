/*
 * Walks chains of status-effect origins, where each origin may point to a parent through
 * GetOrigin. GetOriginOfType climbs the chain until a link either supplies a typed origin or is
 * itself the requested type. HasSameOrigin treats two origins as related when one's chain reaches
 * the other.
 */
using UnityEngine;

namespace Game
{
	public static class IStatusEffectOriginUtility
	{
		public static T GetOriginOfType<T>(this IStatusEffectOrigin origin) where T:class
		{
			if (origin == null)
			{
				return null;
			}
		
			// This check comes before the plain type test, so an origin that supplies its own
			// typed origin wins over being T itself.
			if (origin is IHasStatusEffectOrigin<T>)
			{
				IHasStatusEffectOrigin<T> hasOriginOfType = origin as IHasStatusEffectOrigin<T>;
				return hasOriginOfType.GetOriginOfType();
			}
		
			if (origin is T)
			{
				return origin as T;
			}
		
			if (origin.GetOrigin() == null)
			{
				return null;
			}
		
			return GetOriginOfType<T>(origin.GetOrigin());
		}
	
		public static bool HasOriginOfType<T>(IStatusEffectOrigin origin) where T:class
		{
			return GetOriginOfType<T>(origin) != null;
		}
		
		public static bool HasSameOrigin(this IStatusEffectOrigin origin1, IStatusEffectOrigin origin2)
		{
			if (origin1 == null || origin2 == null)
			{
				return false;
			}
			
			if (origin1 == origin2)
			{
				return true;
			}
			
			// First climbs origin1's parents against the whole of origin2, then origin2's parents
			// against origin1. If A's parent is B and C's parent is B, then (A,C) checks (B,C),
			// which checks (B,B) and returns true.
			IStatusEffectOrigin checkOrigin = origin1.GetOrigin();
			
			if (checkOrigin != null && IStatusEffectOriginUtility.HasSameOrigin(checkOrigin, origin2))
			{
				return true;
			}
			
			checkOrigin = origin2.GetOrigin();
			
			if (checkOrigin != null && IStatusEffectOriginUtility.HasSameOrigin(origin1, checkOrigin))
			{
				return true;
			}
			
			return false;
		}
	}
}
