/*
 * Exception for a missing instance, or a missing component on one, identified by a Guid.
 */
using System;

namespace Game
{
    public class InstanceNotFoundException : Exception
    {
        Guid m_guid;
        string m_guidString;
        Type m_component;

        public InstanceNotFoundException( Guid guid )
        {
            m_guid = guid;
            // The text is built once here; a Guid that maps to a special character type gets that
            // type's name appended in parentheses.
            m_guidString = m_guid.ToString();

            var specialType = SpecialCharacterInstanceID.GetSpecialTypeFromGuid( m_guid );
            if ( specialType != SpecialCharacterInstanceID.SpecialCharacterInstance.None )
            {
                m_guidString += " (" + specialType + ")";
            }
        }

        public InstanceNotFoundException( Guid guid, Type component )
            : this( guid )
        {
            m_component = component;
        }

        public override string Message
        {
            get
            {
                // With a component type the message names the component; otherwise it reports only
                // the missing instance.
                if ( m_component != null )
                {
                    return "'" + m_component.Name + "' component not found for " + m_guidString + ".";
                }
                else
                {
                    return "Instance not found for " + m_guidString + ".";
                }
            }
        }
    }
}
