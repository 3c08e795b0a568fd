/*
 * Wraps a personality record from the characters bundle. It forwards the numeric Value, the
 * character-creation availability flag and the localized-name id to PersonalityComponent.
 * AssignComponentLinks must run first. It substitutes PersonalityComponent.Empty when no such
 * component is attached, so the forwarding properties don't dereference null.
 */
using UnityEngine;
using Onyx;
using Json=Newtonsoft.Json;
using Game.GameData;

namespace Game.GameData
{	
	public class PersonalityGameData : GameDataObject
	{	
        public const string DataTypeID = "9c00eefe-c19c-4674-b100-27bf92c2bf52";
        public const string BundleName = "characters";

		public PersonalityGameData() : base()
        {}
		
		private static PersonalityGameData s_empty;
		/// <summary>
		/// Typed placeholder that hides the base Empty. It is created once, on first read.
		/// </summary>
		public static new PersonalityGameData Empty
        {
			get
            {
				if(s_empty == null)
                {
					s_empty = new PersonalityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

        #region Game Data Components
        public PersonalityComponent PersonalityComponent { get; private set; }
        public int Value { get { return PersonalityComponent.Value; } }
        public bool AvailableInCharacterCreation { get { return PersonalityComponent.AvailableInCharacterCreation; } }
        public int LocalizedName { get { return PersonalityComponent.LocalizedName; } }
        public string GetLocalizedName() { return PersonalityComponent.GetLocalizedName(); }
        public string GetLocalizedName(Gender gender) { return PersonalityComponent.GetLocalizedName(gender); }
        #endregion

        #region GameDataObject Overrides
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            PersonalityComponent = GetComponent(typeof(PersonalityComponent)) as PersonalityComponent;
            if (PersonalityComponent == null)
            {
                PersonalityComponent = Game.GameData.PersonalityComponent.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Returns the GuiStringTable text for LocalizedName, without a gender form, instead of the
        /// type name.
        /// </summary>
        public override string ToString()
        {
            return GuiStringTable.GetText(LocalizedName);
        }
    }
}
