/*
 * Game data for one inn room: cost, display name, image, rest bonus affliction and visibility
 * condition. All of these come from an InnRoomComponent linked by AssignComponentLinks, with
 * InnRoomComponent.Empty as the fallback. GetCost scales the base cost by the inn's multiplier and
 * CanSee evaluates the visibility condition; Inn uses both to decide whether a room can be bought.
 */
using Onyx;
using System;
using UnityEngine;

namespace Game.GameData
{
    public class InnRoomGameData : GameDataObject
    {
        public InnRoomComponent InnRoomComponent { get; private set; }

        public AfflictionGameData RestBonus { get { return InnRoomComponent.RestBonus; } }

        public Guid RestBonusID { get { return InnRoomComponent.RestBonusID; } }

        public int DisplayName { get { return InnRoomComponent.DisplayName; } }
        public string GetDisplayName()
        {
            return InnRoomComponent.GetDisplayName();
        }
        
        public string GetDisplayName(Gender gender)
        {
            return InnRoomComponent.GetDisplayName(gender);
        }
        
        public int Cost { get { return InnRoomComponent.Cost; } }

        public string DisplayImage { get { return InnRoomComponent.DisplayImage; } }

        public OEIFormats.FlowCharts.ConditionalExpression VisibilityRequirements
        {
            get
            {
                return InnRoomComponent.VisibilityRequirements;
            }
        }

        public const string DataTypeID = "e5ad4419-b414-456d-9e2a-0d11cb624637";
        public const string BundleName = "areadesignmisc";

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // A missing component becomes null through the `as` cast and is replaced by the Empty
            // component below.
            this.InnRoomComponent = GetComponent(typeof(InnRoomComponent)) as InnRoomComponent;
            
            if (this.InnRoomComponent == null)
            {
                this.InnRoomComponent = Game.GameData.InnRoomComponent.Empty;
            }
        }

		public static InnRoomGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new InnRoomGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

        /// <summary>
        /// Rounds up after scaling: Cost 50 at multiplier 1.25 gives 62.5, charged as 63. A null
        /// inn throws.
        /// </summary>
        public int GetCost( Inn inn )
        {
            return Mathf.CeilToInt( inn.GetCostMultiplier() * Cost );
        }

        /// <summary>
        /// The result is whatever ScriptManager returns for the stored condition expression.
        /// </summary>
        public bool CanSee()
        {
            return ScriptManager.EvaluateExpression( VisibilityRequirements );
        }

        private static InnRoomGameData s_empty;
    }
}
