using System;

namespace Game
{
	/// <summary>
	/// A conversation picked in the inspector, by its ID.
	/// </summary>
	[Serializable]
	public class ConversationReference
	{
		public Guid ID = Guid.Empty;

		public ConversationReference()
		{
		}

		public ConversationReference(Guid id)
		{
			ID = id;
		}

		public bool IsEmpty()
		{
			return ID == Guid.Empty;
		}
	}
}
