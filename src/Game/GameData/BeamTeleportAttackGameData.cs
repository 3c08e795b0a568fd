/*
 * Game data for beam teleport attacks, exposing four flags from a linked
 * BeamTeleportAttackComponent. The flags choose whether the primary and secondary weapon attacks
 * hit along the beam path and on the target. It also adds a tooltip line about the path hit,
 * chosen by which path flags are set.
 */
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BeamTeleportAttackGameData : TeleportAttackGameData
	{
		#region Public Datamembers

		public new const string DataTypeID = "4bf636a3-9ee8-44f6-b1ae-5fc664419bef";
		public const string BundleName = "attacks";

		#endregion Public Datamembers

		#region Private Datamembers

		private static BeamTeleportAttackGameData s_empty = null;

		#endregion Private Datamemebrs

		#region Constructor

		public BeamTeleportAttackGameData()
		{
		}

		#endregion Constructor

		#region Public Properties

		public static BeamTeleportAttackGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new BeamTeleportAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BeamTeleportAttackComponent BeamTeleportAttackComponent { get; private set; }

		public bool HitWithPrimaryAttack
		{
			get { return BeamTeleportAttackComponent.HitWithPrimaryAttack; }
		}

		public bool HitWithSecondaryAttack
		{
			get { return BeamTeleportAttackComponent.HitWithSecondaryAttack; }
		}

		public bool HitTargetWithPrimaryAttack
		{
			get { return BeamTeleportAttackComponent.HitTargetWithPrimaryAttack; }
		}

		public bool HitTargetWithSecondaryAttack
		{
			get { return BeamTeleportAttackComponent.HitTargetWithSecondaryAttack; }
		}
		
		#region Overrides

		public override void AssignComponentLinks()
		{
			// ORDER: This should ALWAYS be the first thing in the function.
			base.AssignComponentLinks();

			// Assign links
			BeamTeleportAttackComponent = GetComponent( typeof( BeamTeleportAttackComponent ) ) as BeamTeleportAttackComponent;
			// A missing component is replaced by the shared empty one, so the flag getters always
			// have an object to read.
			if( BeamTeleportAttackComponent == null )
			{
				BeamTeleportAttackComponent = Game.GameData.BeamTeleportAttackComponent.Empty;
			}
		}

		public override void GetAdditionalEffects( AttackBase instance, StringEffects stringEffects, GameObject character )
		{
			base.GetAdditionalEffects( instance, stringEffects, character );

			// With both path flags set, the string with ID 1615 is added; with only the primary
			// flag, ID 1616 is added. No extra line is added when only the secondary flag is set,
			// and the target flags do not change the tooltip.
			if( HitWithPrimaryAttack && HitWithSecondaryAttack )
			{
				StatBlockUtils.AddStringEffect( GetMainTargetString( instance ).GetText( this.AffectedTargetType ), new StringEffect( GuiStringTable.GetText( 1615 ), null, true ), stringEffects );
			}
			else if( HitWithPrimaryAttack )
			{
				StatBlockUtils.AddStringEffect( GetMainTargetString( instance ).GetText( this.AffectedTargetType ), new StringEffect( GuiStringTable.GetText( 1616 ), null, true ), stringEffects );
			}
		}

		#endregion Overrides

		#endregion //Public Properties

	} // End class
} // End namespace
