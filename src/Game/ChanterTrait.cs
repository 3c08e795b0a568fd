using System;
using System.Collections.Generic;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The trait that lets a chanter chant: it knows the phrases and gathers them as its
	/// resource.
	/// </summary>
	[Serializable]
	public class ChanterTrait : AccruedResourceTrait
	{
		public static readonly new Guid TypeID = new Guid( "e858cb85-dd2e-5184-8bcd-7542b1b77857" );

		private List<PhraseGameData> m_knownPhrases = new List<PhraseGameData>();

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public int PhraseCount
		{
			get { return GetResource(); }
		}

		public IEnumerable<PhraseGameData> GetKnownPhrases()
		{
			return m_knownPhrases;
		}

		public void AddKnownPhrase( PhraseGameData phrase )
		{
			if ( !DataObject.IsNullOrEmpty( phrase ) && !m_knownPhrases.Contains( phrase ) )
			{
				m_knownPhrases.Add( phrase );
			}
		}

		public bool HasKnownPhrase( GameDataObject phrase )
		{
			for ( int i = 0; i < m_knownPhrases.Count; ++i )
			{
				if ( m_knownPhrases[i] == phrase )
				{
					return true;
				}
			}
			return false;
		}

		public void ClearKnownPhrases()
		{
			m_knownPhrases.Clear();
		}

		/// <summary>
		/// True while one of the owner's chants is active.
		/// </summary>
		public bool IsChanting()
		{
			if ( OwnerStats == null )
			{
				return false;
			}
			foreach ( Chant chant in OwnerStats.AbilityList.FindAbilitiesByType<Chant>() )
			{
				if ( chant.IsActive )
				{
					return true;
				}
			}
			return false;
		}
	}
}
