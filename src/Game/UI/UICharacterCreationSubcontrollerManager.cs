/*
 * Base for managers that step through a singly linked chain of subcontrollers that starts at
 * FirstSubcontroller, each one giving its successor through TryGetNext. The current step defaults
 * lazily to the first. MoveTo collects the reachable steps once, then hides the old step, shows
 * the new one and signals the owner with category None. MovePrevious finds the predecessor by
 * walking forward from the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	public abstract class UICharacterCreationSubcontrollerManager : UICharacterCreationElement
	{
		public abstract ISubcontroller FirstSubcontroller { get; set; }

		protected List<ISubcontroller> m_subcontrollers = new List<ISubcontroller>();
		private ISubcontroller	m_currentCustomizationCategory = null;
		protected ISubcontroller	m_currentSubcontroller
		{
			get
			{
				// Until a move assigns a value, the first subcontroller counts as current.
				if ( m_currentCustomizationCategory == null &&
				 	 FirstSubcontroller != null )
				{
					m_currentCustomizationCategory = FirstSubcontroller;
				}
				return m_currentCustomizationCategory;
			}
			set
			{
				m_currentCustomizationCategory = value;
			}
		}

		public bool MoveNext()
		{
			ISubcontroller nextSubController;
			bool success = GetCurrentSubcontroller().TryGetNext( out nextSubController );
			if ( success )
			{
				MoveTo( nextSubController );
			}

			return success;
		}

		public bool HasNext()
		{
			ISubcontroller nextSubController;
			return GetCurrentSubcontroller().TryGetNext( out nextSubController );
		}

		public bool MovePrevious()
		{
			if ( !HasPrevious() )
			{
				return false;
			}

			// Walks forward from the first step until it finds the one whose successor is current,
			// then makes that step current.
			ISubcontroller searchController = FirstSubcontroller;
			while ( searchController != null )
			{
				ISubcontroller next;
				searchController.TryGetNext( out next );
				if ( next.Equals( m_currentSubcontroller ) )
				{
					MoveTo( searchController );
					return true;
				}

				searchController = next;
			}

			return false;
		}
		
		public bool HasPrevious()
		{
			// Only the first step has no previous one.
			return !GetCurrentSubcontroller().Equals( FirstSubcontroller );
		}
		
		public ISubcontroller GetCurrentSubcontroller()
		{
			return m_currentSubcontroller;
		}


		public bool MoveTo( ISubcontroller newController )
		{
			// The chain is collected only while the list is empty, following the links as they
			// stand at that moment; the walk stops when TryGetNext reports no next step.
			if ( m_subcontrollers.Count < 1 )
			{
				ISubcontroller currentController = FirstSubcontroller;
				while ( currentController != null )
				{
					m_subcontrollers.Add( currentController );
					if ( !currentController.TryGetNext( out currentController ) )
					{
						break;
					}
				}
			}

			// A target outside the collected chain, or one that is already current, is rejected
			// with false and nothing is shown or hidden.
			if ( m_subcontrollers.Contains( newController ) &&
				 !m_currentSubcontroller.Equals( newController ) )
			{
				m_currentSubcontroller.Hide();
				m_currentSubcontroller = newController;
				m_currentSubcontroller.Show();
				
				this.Owner.SignalCustomizationCategoryChanged( UICharacterCreationCustomizationCategory.CustomizationCategory.None );
				return true;
			}

			return false;
		}
	}
}
