/*
 * Forwards the settings of a PowderBurnsAbilityComponent: for each of pistol, arquebus and
 * blunderbuss there is an attack, its GUID and an effect duration. AssignComponentLinks finds the
 * component among the record's components after the base class links its own.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive bonus for firearm users: the attacks it adds per firearm and how long their effects last.
	/// </summary>
	public class PowderBurnsAbilityGameData : GenericAbilityGameData
	{
		private static PowderBurnsAbilityGameData s_empty;

		public static PowderBurnsAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PowderBurnsAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs; reading any pass-through before then throws
		/// NullReferenceException.
		/// </summary>
		public PowderBurnsAbilityComponent PowderBurnsAbilityComponent { get; private set; }

		/// <summary>
		/// Every pass-through reads the component on each call, so it follows whichever component,
		/// real or Empty, AssignComponentLinks set.
		/// </summary>
		public AttackBaseGameData AttackPistol { get { return PowderBurnsAbilityComponent.AttackPistol; } }
		public Guid AttackPistolID { get { return PowderBurnsAbilityComponent.AttackPistolID; } }
		public AttackBaseGameData AttackArquebus { get { return PowderBurnsAbilityComponent.AttackArquebus; } }
		public Guid AttackArquebusID { get { return PowderBurnsAbilityComponent.AttackArquebusID; } }
		public AttackBaseGameData AttackBlunderbuss { get { return PowderBurnsAbilityComponent.AttackBlunderbuss; } }
		public Guid AttackBlunderbussID { get { return PowderBurnsAbilityComponent.AttackBlunderbussID; } }
		public float PistolEffectDuration { get { return PowderBurnsAbilityComponent.PistolEffectDuration; } }
		public float ArquebusEffectDuration { get { return PowderBurnsAbilityComponent.ArquebusEffectDuration; } }
		public float BlunderbussEffectDuration { get { return PowderBurnsAbilityComponent.BlunderbussEffectDuration; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			// The base class's links are assigned before this type's own component is looked up.
			base.AssignComponentLinks();

			PowderBurnsAbilityComponent = GetComponent(typeof(PowderBurnsAbilityComponent)) as PowderBurnsAbilityComponent;
			if (PowderBurnsAbilityComponent == null)
			{
				PowderBurnsAbilityComponent = Game.GameData.PowderBurnsAbilityComponent.Empty;
			}
		}
	}
}
