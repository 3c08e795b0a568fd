/*
 * Wraps a stealth-detection record from the characters bundle and exposes the hearing radius,
 * vision angle and vision distance held by its StealthDetectionComponent. AssignComponentLinks
 * must be called before these properties are read. When the record has no such component, it uses
 * StealthDetectionComponent.Empty, so the values come from that placeholder.
 */
using UnityEngine;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{	
	public class StealthDetectionGameData : GameDataObject
	{
        public const string DataTypeID = "19a1bf94-3754-46d0-81a9-ef152733b7be";
        public const string BundleName = "characters";

		public StealthDetectionGameData() : base()
        {}
		
		private static StealthDetectionGameData s_empty;
		/// <summary>
		/// Built and initialised on first access, then shared by every caller.
		/// </summary>
		public static new StealthDetectionGameData Empty
        {
			get
            {
				if(s_empty == null)
                {
					s_empty = new StealthDetectionGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}
        #region Game Data Components
        public StealthDetectionComponent StealthDetectionComponent { get; private set; }
        public float HearingRadius { get { return StealthDetectionComponent.HearingRadius; } }
        public float VisionAngle { get { return StealthDetectionComponent.VisionAngle; } }
        public float VisionDistance { get { return StealthDetectionComponent.VisionDistance; } }
        #endregion

        #region GameDataObject Overrides

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            StealthDetectionComponent = GetComponent(typeof(StealthDetectionComponent)) as StealthDetectionComponent;
            if (StealthDetectionComponent == null)
            {
                StealthDetectionComponent = Game.GameData.StealthDetectionComponent.Empty;
            }
        }

        #endregion
    }
}
