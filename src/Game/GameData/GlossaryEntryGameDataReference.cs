/*
 * Resolves a serialized Guid into a GlossaryEntryGameData on first use and exposes that entry's
 * component fields through pass-through members. Data and the GlossaryEntryComponent property both
 * call AssignReference when nothing is cached. AssignReference asks ResourceManager for the object
 * and falls back to GlossaryEntryGameData.Empty when the lookup fails or returns another type.
 * Every term, description, category and link property reads through GlossaryEntryComponent, so
 * reading any of them can trigger that lookup.
 */
using System;
using System.Collections.Generic;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class GlossaryEntryGameDataReference : GameDataReference
    {
        /// <summary>
        /// Cache filled by AssignReference; while it holds an object, no further lookup is made
        /// until AssignReference is called again.
        /// </summary>
        private GlossaryEntryGameData m_data;

        public GlossaryEntryGameDataReference()
        {
        }

        /// <summary>
        /// Hands out the shared static array itself, so writing into it changes the listed type IDs
        /// for every instance.
        /// </summary>
        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return this.Data;
        }

        public GlossaryEntryGameData Data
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

        /// <summary>
        /// The base step runs first, then ID is looked up; the `as` cast turns an object of another
        /// type into null, which takes the same fallback as a missing one.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();
        
            m_data = ResourceManager.GetGameDataObject( ID ) as GlossaryEntryGameData;

            if( m_data == null )
            {
                m_data = GlossaryEntryGameData.Empty;

                // The ID is cleared only in play mode; outside it the unresolved ID is left as it
                // was.
                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            } 
        }

        /// <summary>
        /// Same lazy resolution as Data, but returns the entry's component; after a failed lookup
        /// it reads the Empty fallback's component.
        /// </summary>
        public GlossaryEntryComponent GlossaryEntryComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.GlossaryEntryComponent;
                }

                AssignReference();

                return m_data.GlossaryEntryComponent;
            }
        }

        public int TermCyclopedia { get { return GlossaryEntryComponent.TermCyclopedia; }}
        /// <summary>
        /// Term and description getters come in pairs, a parameterless form and a Gender overload,
        /// each passed straight to the component.
        /// </summary>
        public string GetTermCyclopedia()
        {
            return GlossaryEntryComponent.GetTermCyclopedia();
        }
        
        public string GetTermCyclopedia( Gender gender )
        {
            return GlossaryEntryComponent.GetTermCyclopedia( gender );
        }
        
        
        
        public int TermGui { get { return GlossaryEntryComponent.TermGui; }}
        public string GetTermGui()
        {
            return GlossaryEntryComponent.GetTermGui();
        }
        
        public string GetTermGui( Gender gender )
        {
            return GlossaryEntryComponent.GetTermGui( gender );
        }
        
        
        
        
        
        
        public int DescriptionCyclopedia { get { return GlossaryEntryComponent.DescriptionCyclopedia; }}
        public string GetDescriptionCyclopedia()
        {
            return GlossaryEntryComponent.GetDescriptionCyclopedia();
        }
        
        public string GetDescriptionCyclopedia( Gender gender )
        {
            return GlossaryEntryComponent.GetDescriptionCyclopedia( gender );
        }
        
        
        
        public int DescriptionGui { get { return GlossaryEntryComponent.DescriptionGui; }}
        public string GetDescriptionGui()
        {
            return GlossaryEntryComponent.GetDescriptionGui();
        }
        
        public string GetDescriptionGui( Gender gender )
        {
            return GlossaryEntryComponent.GetDescriptionGui( gender );
        }

        public GlossaryCategoryGameData Category { get { return GlossaryEntryComponent.Category; } }

        public Guid CategoryID { get { return GlossaryEntryComponent.CategoryID; } }

        public bool ShowInJournal { get { return GlossaryEntryComponent.ShowInJournal; } }

        public bool CaseSensitive { get { return GlossaryEntryComponent.CaseSensitive; } }

        public bool AutomaticallyAddLinks { get { return GlossaryEntryComponent.AutomaticallyAddLinks; } }

        public List<GlossaryEntryGameData> LinkedEntries { get { return GlossaryEntryComponent.LinkedEntries; } }

        public GlossaryEntryGameData ParentObject { get { return GlossaryEntryComponent.ParentObject; } }

        public Guid ParentObjectID { get { return GlossaryEntryComponent.ParentObjectID; } }

        /// <summary>
        /// Single type ID returned by GetDataTypes.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("4d094e60-e122-401c-8651-70c588e12f1b"),
        };
    }
}
