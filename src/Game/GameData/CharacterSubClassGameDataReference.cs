/*
 * Holds a GUID reference to a character subclass and resolves it lazily through ResourceManager on
 * the first read of Data or of the component. It accepts three data types: the base subclass and
 * the paladin and priest subclasses, all of which cast to CharacterSubClassGameData. A failed
 * lookup caches CharacterSubClassGameData.Empty, and during play it also clears the ID. The text,
 * class and flag properties forward to CharacterSubClassComponent.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

namespace Game.GameData
{
    /// <summary>Reference <see cref="CharacterSubClassGameData">Character Sub Class</see>. File Path = Characters/Classes/Soldier/Soldier_AxeMaster.asset, Characters/Classes/Priest/clv_god_fragment_v3_subclass_default.asset, Characters/Classes/Paladin/LawfulGood_Paladin_subclass.asset, Characters/Classes/Fighter/FIG_SAM_SubClass.asset</summary>
    [Serializable]
    public class CharacterSubClassGameDataReference : Onyx.GameDataReference
    {
        /// <summary>
        /// The last two GUIDs equal PaladinSubClassGameData.DataTypeID and
        /// PriestSubClassGameData.DataTypeID. Both classes derive from CharacterSubClassGameData,
        /// so the cast in AssignReference keeps them.
        /// </summary>
        private static readonly Guid[] s_dataTypeIDs = new[]
        {
            new Guid("d69bc336-5696-4b7d-8f09-02df82cf9164"),
            new Guid("503ac556-334d-4a06-abae-aea9556fd302"),  //PaladinSubClassGameData
            new Guid("2c30b6bb-e1e0-4e54-a795-dacc32551731")   //PriestSubClassGameData
        };

        [System.NonSerialized]
        private CharacterSubClassGameData m_data;

        public CharacterSubClassGameDataReference()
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

        public CharacterSubClassGameData Data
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
            // The cast is to the base subclass type, so a paladin or priest object comes back as
            // itself; callers that need its extra data must cast Data further.
            m_data = ResourceManager.GetGameDataObject(ID) as CharacterSubClassGameData;

            if(m_data == null)
            {
                m_data = CharacterSubClassGameData.Empty;

                if(Application.isPlaying)
                {
                    // Clearing the ID only in play mode leaves the stored value untouched outside
                    // it.
                    ID = Guid.Empty;
                }
            }
        }

        public CharacterSubClassComponent CharacterSubClassComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.CharacterSubClassComponent;
                }

                AssignReference();
                return m_data.CharacterSubClassComponent;
            }
        }

	    /// <summary>
	    /// The int properties return the raw value held by the component. The Get methods ask the
	    /// component for the text, and the Gender overloads pass the gender through.
	    /// </summary>
	    public int DisplayName
        {
			get { return CharacterSubClassComponent.DisplayName; }
        }

	    public string GetDisplayName()
        {
			return CharacterSubClassComponent.GetDisplayName();
        }

	    public string GetDisplayName(Gender gender)
        {
			return CharacterSubClassComponent.GetDisplayName(gender);
        }

	    public int SummaryText
        {
			get { return CharacterSubClassComponent.SummaryText; }
        }

	    public string GetSummaryText()
        {
			return CharacterSubClassComponent.GetSummaryText();
        }

	    public string GetSummaryText(Gender gender)
        {
			return CharacterSubClassComponent.GetSummaryText(gender);
        }

	    public int DescriptionText
        {
			get { return CharacterSubClassComponent.DescriptionText; }
        }

	    public string GetDescriptionText()
        {
			return CharacterSubClassComponent.GetDescriptionText();
        }

	    public string GetDescriptionText(Gender gender)
        {
			return CharacterSubClassComponent.GetDescriptionText(gender);
        }

	    /// <summary>
	    /// The owning class is available both as the object and as its GUID.
	    /// </summary>
	    public CharacterClassGameData ForClass
        {
			get { return CharacterSubClassComponent.ForClass; }
        }

	    public Guid ForClassID
        {
			get { return CharacterSubClassComponent.ForClassID; }
        }

	    public bool HideInCharacterCreation
        {
			get { return CharacterSubClassComponent.HideInCharacterCreation; }
        }

	    /// <summary>
	    /// Subclass is an enum value, separate from the object reference held in Data.
	    /// </summary>
	    public CharacterSubClassEnum Subclass
        {
			get { return CharacterSubClassComponent.Subclass; }
        }
	}
}
