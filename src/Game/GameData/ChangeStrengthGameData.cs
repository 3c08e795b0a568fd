/*
 * Wraps a record from the factions bundle and forwards ChangeValue, the display name and the
 * format string to its ChangeStrengthComponent. AssignComponentLinks has to run before any
 * forwarding property is read. It falls back to ChangeStrengthComponent.Empty when no matching
 * component is attached, so those properties never dereference null.
 */
using UnityEngine;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{	
	public class ChangeStrengthGameData : GameDataObject
	{
        public const string DataTypeID = "32e5c672-85db-423f-b363-71c8a08674fc";
        public const string BundleName = "factions";

		public ChangeStrengthGameData() : base()
        {}
		
		private static ChangeStrengthGameData s_empty;
		/// <summary>
		/// Typed placeholder that hides the base Empty. It is created on first access and then
		/// shared.
		/// </summary>
		public static new ChangeStrengthGameData Empty
        {
			get
            {
				if(s_empty == null)
                {
					s_empty = new ChangeStrengthGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}
        #region Game Data Components
        public ChangeStrengthComponent ChangeStrengthComponent { get; private set; }
        public int ChangeValue { get { return ChangeStrengthComponent.ChangeValue; } }

        public int DisplayName { get { return ChangeStrengthComponent.DisplayName; } }
        public string GetDisplayName() { return ChangeStrengthComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return ChangeStrengthComponent.GetDisplayName(gender); }

        /// <summary>
        /// Like DisplayName, this is a string id. GetFormatString resolves it through the
        /// component, optionally for a given gender.
        /// </summary>
        public int FormatString { get { return ChangeStrengthComponent.FormatString; } }
        public string GetFormatString() { return ChangeStrengthComponent.GetFormatString(); }
        public string GetFormatString(Gender gender) { return ChangeStrengthComponent.GetFormatString(gender); }

        #endregion

        #region GameDataObject Overrides

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            ChangeStrengthComponent = GetComponent(typeof(ChangeStrengthComponent)) as ChangeStrengthComponent;
            if (ChangeStrengthComponent == null)
            {
                ChangeStrengthComponent = Game.GameData.ChangeStrengthComponent.Empty;
            }
        }

        #endregion
    }
}
