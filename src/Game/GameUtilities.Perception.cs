using UnityEngine;

namespace Game
{
	public partial class GameUtilities
	{
		/// <summary>
		/// Whether the perceiver sees the party member: a stealthed member only within the
		/// perceiver's stealth vision distance and angle, anyone else within its perception
		/// distance, and in both cases with a clear line of sight.
		/// </summary>
		public static bool IsPartyMemberBeingPerceivedBy(GameObject perceiver, GameObject partyMember)
		{
			if (perceiver == null || partyMember == null)
			{
				return false;
			}
			CharacterStats perceiverStats = perceiver.GetComponent<CharacterStats>();
			if (perceiverStats == null)
			{
				return false;
			}

			Vector3 toMember = partyMember.transform.position - perceiver.transform.position;
			toMember.y = 0f;
			float distance = toMember.magnitude;

			if (Stealth.IsInStealthMode(partyMember, true))
			{
				if (distance > perceiverStats.StealthedCharacterVisionDistance)
				{
					return false;
				}
				Vector3 forward = perceiver.transform.forward;
				forward.y = 0f;
				if (distance > 0f && Vector3.Angle(forward, toMember) > perceiverStats.StealthedCharacterVisionAngle * 0.5f)
				{
					return false;
				}
			}
			else if (distance > perceiverStats.NonStealthPerceptionDistance)
			{
				return false;
			}

			return LineofSight(perceiver.transform.position, partyMember.transform.position, 1f);
		}
	}
}
