using System;
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.Goals;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Common error message functions used by Soulbind UI.
	/// </summary>
	public static class UISoulbindMessages
	{
		/// <summary>
		/// Pending bind state, held between TryBind opening the selector and OnSelectedBindClass
		/// handling the choice. Only one selection can be pending at a time.
		/// </summary>
		private static Soulbind s_soulbind = null;
		private static GameObject s_target = null;

		// Unbind an item from its bound character.
		public static void TryUnbind( Soulbind soulbind )
		{
			if ( soulbind.IsBound )
			{
				Item item = soulbind.Equippable;
				if ( item == null )	// Only items can be unbound from a character right now.
				{ // This shouldn't happen!
					return;
				}

				var messageBox = UIWindowManager.ShowMessageBox( UIMessageBox.ButtonStyle.YesNo, string.Empty, GuiStringTable.Format( 2033, // Unbind ~character~ from ~item~? Unbinding will make this item available to be bound to another character.
					soulbind.GetBoundCharacterName(), IDisplayNameUtilities.GetName(item) ) );

				messageBox.OnDialogEnd += delegate( UIMessageBox.Result result, UIMessageBox sender )
				{
					if ( result == UIMessageBox.Result.Affirmative )
					{
						soulbind.Unbind();
					}
				};
			}
		}

		// Bind an equippable to a target character.
		public static void TryBind( Equippable item, GameObject target )
		{
			if ( item == null )
			{
				throw new System.ArgumentNullException( "item" );
			}

			// Cleared first, so state from an earlier call is never reused for this item.
			s_soulbind = null;
			s_target = null;

			Soulbind soulbind = item.Soulbind;
			if ( soulbind.IsBound )
			{
				return;
			}

			CharacterStats characterStats = target.GetComponent<CharacterStats>();
			if ( !characterStats )
			{
				return;
			}
			// A paperdoll target passes this check even when its stats are not the player
			// character's.
			if ( item.RestrictedToPlayer && ( characterStats != GameState.PlayerCharacter.Stats ) && !Paperdoll.IsObjectPaperdoll ( target ) )
			{
				UIWindowManager.ShowMessageBox( UIMessageBox.ButtonStyle.Ok, string.Empty, GuiStringTable.GetText( 4617 ) ); // This item is restricted to {} only.
				return;
			}

			var availableSubClasses = new List<CharacterClass>();
			var subClassLevelDataList = characterStats.GetAllClassLevelData();
			foreach ( var subClassLevelData in subClassLevelDataList )
			{
				// The None entry is skipped because it is not a class the item can be bound to.
				if ( subClassLevelData.Key == CharacterClass.None )
				{
					continue;
				}

				if ( soulbind.CanBindClass( subClassLevelData.Key ) && subClassLevelData.Value.HasClass() )
				{
					availableSubClasses.Add( subClassLevelData.Key );
				}
			}

			if ( availableSubClasses.Count == 0 )
			{
				UIWindowManager.ShowMessageBox( UIMessageBox.ButtonStyle.Ok, string.Empty, GuiStringTable.Format( 2035, soulbind.GameData.GetBindableClassesString() ) ); // Only [{0}] can have this item bound.
			}
			else if ( availableSubClasses.Count == 1 )
			{
				// Don't display the popup, just force the bind to occur.
				var classData = CustomGameDataLookup.GetCharacterClassGameDataObject( availableSubClasses[0] );
				// With exactly one eligible class, no class choice is shown and the flow goes
				// straight to the Yes/No confirmation.
				TryBindClass( soulbind, target, classData );
			}
			else
			{
				// Stored because the selector callback receives only the chosen option, not the
				// soulbind or the target.
				s_soulbind = soulbind;
				s_target = target;

				// Display the bind popup. We need to query which class, then we can pop the messagebox.
				UISelectorWindow selector = UISingletonHudWindow<UISelectorWindow>.Instance;
				selector.Set(availableSubClasses.Select(CustomGameDataLookup.GetCharacterClassGameDataObject), // Characters with multiple classes must choose which class to bind the item to.
					GuiStringTable.GetText( 2030 ), // Soulbind
					GuiStringTable.Format( 3061, IDisplayNameUtilities.GetName( item ), IDisplayNameUtilities.GetName( characterStats ) ) ); // Binding an item makes it unusable on all other characters. Are you sure you want to bind {0} to {1}?

				selector.Callback.Subscribe( OnSelectedBindClass );
				UISingletonHudWindow<UISelectorWindow>.Instance.ShowWindow();
			}
		}

		private static void OnSelectedBindClass( IDisplayName selected )
		{
			// A null selection means the window closed without a choice. The pending state is
			// cleared in both cases.
			if ( selected != null )
			{
				TryBindClass( s_soulbind, s_target, (CharacterClassGameData) selected );
			}

			s_soulbind = null;
			s_target = null;
		}

		private static void TryBindClass( Soulbind soulbind, GameObject target, CharacterClassGameData classData )
		{
			var messageBox = UIWindowManager.ShowMessageBox( UIMessageBox.ButtonStyle.YesNo, GuiStringTable.GetText( 2030 ), // Soulbind
				GuiStringTable.Format( 2032, // Binding {0} to {1}'s {2} class is permanent and cannot be undone. Are you sure you want to bind this item?
					IDisplayNameUtilities.GetName( soulbind.Equippable ), CharacterStatsUtility.Name( target ), classData.GetDisplayName() ) );

			// The item is bound only on Affirmative; any other result leaves it unbound.
			messageBox.OnDialogEnd += delegate( UIMessageBox.Result result, UIMessageBox sender )
			{
				if ( result == UIMessageBox.Result.Affirmative )
				{
					soulbind.Bind( target, classData );
				}
			};
		}
	}
}
