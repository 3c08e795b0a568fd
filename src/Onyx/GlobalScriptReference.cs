/*
 * Lazily resolves a global-script ID to its GlobalScriptData. The Data getter calls
 * AssignReference on first use, which runs the base step and then asks
 * Game.ResourceManager.GlobalScriptDataManager for the ID. If the lookup yields null, every later
 * read of Data tries again.
 */
using System;
using OEIFormats.GlobalScripts;

namespace Onyx
{
    [Serializable]
    public class GlobalScriptReference : DataReference
    {
        private GlobalScriptData m_data = null;

        public GlobalScriptReference()
        {
        }

        public GlobalScriptData Data
        {
            get
            {
                if( m_data != null )
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override DataObjectType GetDataType()
        {
            return DataObjectType.GlobalScript;
        }

        public override void AssignReference()
        {
            base.AssignReference();
            m_data = Game.ResourceManager.GlobalScriptDataManager.GetGlobalScriptData( ID );
        }

        /// <summary>
        /// Does not trigger a lookup, so it returns "(Not Set)" until Data has been read or
        /// AssignReference has been called.
        /// </summary>
        public override string ToString()
        {
            if( m_data != null )
            {
                return m_data.ToString();
            }

            return "(Not Set)";
        }
    }
}
