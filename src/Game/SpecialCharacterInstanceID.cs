using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Fixed GUIDs that scripts use to name a character by role (this, the player, a party slot,
    /// the target of a skill check...) instead of by its own ID. The object playing a role is
    /// registered with InstanceID under the role's GUID, so a lookup of the role finds it.
    /// </summary>
    public static class SpecialCharacterInstanceID
    {
        public enum SpecialCharacterInstance
        {
            None,
            This,
            Owner,
            Target,
            User,
            Player,
            Narrator,
            Party0,
            Party1,
            Party2,
            Party3,
            Party4,
            Party5,
        }

        public static readonly Guid ThisGuid = new Guid("7d150000-0000-0000-0000-000000000000");
        public static readonly Guid OwnerGuid = new Guid("0e2e0000-0000-0000-0000-000000000000");
        public static readonly Guid TargetGuid = new Guid("1a26e100-0000-0000-0000-000000000000");
        public static readonly Guid UserGuid = new Guid("05e20000-0000-0000-0000-000000000000");
        public static readonly Guid PlayerGuid = new Guid("b1a8e901-0000-0000-0000-000000000000");
        public static readonly Guid NarratorGuid = new Guid("2a22a702-0000-0000-0000-000000000000");

        /// <summary>
        /// One GUID for each primary party slot, in slot order.
        /// </summary>
        public static readonly Guid[] PartySlotGuids = new Guid[]
        {
            new Guid("5107a000-0000-0000-0000-000000000000"),
            new Guid("5107a000-0000-0000-0000-000000000001"),
            new Guid("5107a000-0000-0000-0000-000000000002"),
            new Guid("5107a000-0000-0000-0000-000000000003"),
            new Guid("5107a000-0000-0000-0000-000000000004"),
            new Guid("5107a000-0000-0000-0000-000000000005"),
        };

        /// <summary>
        /// The characters that made the skill checks of the current interaction, by check index.
        /// </summary>
        private static readonly List<Guid> s_skillCheckGuids = new List<Guid>();

        public static Guid GetSpecialGUID(SpecialCharacterInstance instance)
        {
            switch (instance)
            {
                case SpecialCharacterInstance.This: return ThisGuid;
                case SpecialCharacterInstance.Owner: return OwnerGuid;
                case SpecialCharacterInstance.Target: return TargetGuid;
                case SpecialCharacterInstance.User: return UserGuid;
                case SpecialCharacterInstance.Player: return PlayerGuid;
                case SpecialCharacterInstance.Narrator: return NarratorGuid;
                case SpecialCharacterInstance.None: return Guid.Empty;
                default: return PartySlotGuids[instance - SpecialCharacterInstance.Party0];
            }
        }

        /// <summary>
        /// The own ID of the object now registered under a special GUID, or Guid.Empty.
        /// </summary>
        public static Guid GetSpecialGUID(Guid specialGuid)
        {
            return InstanceID.GetObjectID(specialGuid);
        }

        public static SpecialCharacterInstance GetSpecialTypeFromGuid(Guid guid)
        {
            foreach (SpecialCharacterInstance instance in Enum.GetValues(typeof(SpecialCharacterInstance)))
            {
                if (instance != SpecialCharacterInstance.None && GetSpecialGUID(instance) == guid)
                {
                    return instance;
                }
            }
            return SpecialCharacterInstance.None;
        }

        /// <summary>
        /// Registers the object under the special GUID, replacing whichever object had it.
        /// </summary>
        public static void Add(GameObject obj, Guid specialGuid)
        {
            InstanceID.AddSpecialObjectID(obj, specialGuid);
        }

        public static void SetSkillCheckGuid(int check, Guid characterGuid)
        {
            while (s_skillCheckGuids.Count <= check)
            {
                s_skillCheckGuids.Add(Guid.Empty);
            }
            s_skillCheckGuids[check] = characterGuid;
        }

        /// <summary>
        /// Guid.Empty when no character made that check.
        /// </summary>
        public static Guid GetSkillCheckGuid(int check)
        {
            return check >= 0 && check < s_skillCheckGuids.Count ? s_skillCheckGuids[check] : Guid.Empty;
        }

        /// <summary>
        /// How many skill checks have a character set.
        /// </summary>
        public static int GetSkillCheckSetTokenCount()
        {
            int count = 0;
            for (int i = 0; i < s_skillCheckGuids.Count; ++i)
            {
                if (s_skillCheckGuids[i] != Guid.Empty)
                {
                    ++count;
                }
            }
            return count;
        }

        public static void ClearSkillCheckGuids()
        {
            s_skillCheckGuids.Clear();
        }
    }
}
