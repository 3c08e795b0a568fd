/*
 * Exception raised with the GUID of missing game data and, through the second constructor,
 * optionally its type. Message is composed from these values each time it is read.
 */
using System;

namespace Game
{
    public class GameDataNotFoundException : Exception
    {
        public readonly Guid GameDataGuid;
        private Type GameDataType;

        public GameDataNotFoundException(Guid guid)
        {
            GameDataGuid = guid;
        }

        public GameDataNotFoundException(Guid guid, Type component) : this(guid)
        {
            GameDataType = component;
        }

        public override string Message
        {
            get
            {
                // Only the two-argument constructor sets the type, so instances built from a GUID
                // alone get the shorter message.
                if (GameDataType != null)
                {
                    return $"Game Data of type '{GameDataType.Name}' not found for '{GameDataGuid.ToString()}'.";
                }

                return $"Game Data not found for '{GameDataGuid.ToString()}'.";
            }
        }
    }
}
