/*
 * Holds a GUID reference to a character progression table and resolves it lazily through
 * ResourceManager on the first read of Data or of either component accessor. A failed lookup
 * caches CharacterProgressionTableGameData.Empty, and while playing it also clears the ID. The
 * class, subclass, skill and resource properties all read from CharacterProgressionTableComponent.
 * BaseProgressionTableComponent is exposed only as a component, with no forwarding properties of
 * its own.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>Reference <see cref="CharacterProgressionTableGameData">Character Progression Table</see>. File Path = Characters/Progression/CharacterProgression/ANewAdventureCharacter/ANewAdventureCharacter_Character_Progression_Table.asset </summary>
    [Serializable]
    public class CharacterProgressionTableGameDataReference : Onyx.GameDataReference
    {
        /// <summary>
        /// The one data type GUID this reference accepts, shared through GetDataTypes.
        /// </summary>
        private static readonly Guid[] s_dataTypeIDs = new[]
        {
            new Guid("641e50f5-6e18-4a0a-ac34-217b1ae7474d")
        };

        [System.NonSerialized]
        private CharacterProgressionTableGameData m_data;

        public CharacterProgressionTableGameDataReference()
        {

        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public CharacterProgressionTableGameData Data
        {
            get
            {
                if(m_data != null)
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();
            // Yields null for an unknown ID or for an object that is not a progression table,
            // which leads to the Empty fallback.
            m_data = ResourceManager.GetGameDataObject(ID) as CharacterProgressionTableGameData;

            if(m_data == null)
            {
                m_data = CharacterProgressionTableGameData.Empty;

                if(Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }

        public CharacterProgressionTableComponent CharacterProgressionTableComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.CharacterProgressionTableComponent;
                }

                AssignReference();
                return m_data.CharacterProgressionTableComponent;
            }
        }

        /// <summary>
        /// Resolves the same way as the other component accessor; both read from the single cached
        /// object.
        /// </summary>
        public BaseProgressionTableComponent BaseProgressionTableComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.BaseProgressionTableComponent;
                }

                AssignReference();
                return m_data.BaseProgressionTableComponent;
            }
        }

	    /// <summary>
	    /// The default class and the multi-class are each exposed twice, as the resolved object and
	    /// as its GUID, both taken from the component.
	    /// </summary>
	    public CharacterClassGameData DefaultClass
        {
			get { return CharacterProgressionTableComponent.DefaultClass; }
        }

	    public Guid DefaultClassID
        {
			get { return CharacterProgressionTableComponent.DefaultClassID; }
        }

	    public CharacterClassGameData MultiClass
        {
			get { return CharacterProgressionTableComponent.MultiClass; }
        }

	    public Guid MultiClassID
        {
			get { return CharacterProgressionTableComponent.MultiClassID; }
        }

	    /// <summary>
	    /// Reading any of these on an unresolved reference triggers AssignReference through the
	    /// component accessor.
	    /// </summary>
	    public ProgressionSkillChoice[] Skills
        {
			get { return CharacterProgressionTableComponent.Skills; }
        }

	    public List<CharacterSubClassGameData> Subclasses
        {
			get { return CharacterProgressionTableComponent.Subclasses; }
        }

	    public bool IgnoreResources
        {
			get { return CharacterProgressionTableComponent.IgnoreResources; }
        }
	}
}
