/*
 * A game data object that holds a list of anchor point attachment items in its
 * AnchorPointAttachmentListComponent. AssignComponentLinks looks up that component after the base
 * links and replaces it with the shared empty component when absent. Empty lazily builds one blank
 * instance for use as a fallback.
 */
namespace Game.GameData
{
	public class AnchorPointAttachmentListDataType : Onyx.GameDataObject
	{
		private static AnchorPointAttachmentListDataType s_empty;

		public static AnchorPointAttachmentListDataType Empty
		{
			get
			{
				if ( s_empty == null )
				{
					s_empty = new AnchorPointAttachmentListDataType();
					s_empty.InitEmptyGameDataObject();
				}

				return s_empty;
			}
		}

		public AnchorPointAttachmentListComponent AnchorPointAttachmentListComponent { get; private set; }
		/// <summary>
		/// Valid only after AssignComponentLinks has set the component; before that the component
		/// is null.
		/// </summary>
		public AnchorPointAttachmentItem[] AnchorPointAttachmentList => AnchorPointAttachmentListComponent.AnchorPointAttachmentList;
		
		public const string DataTypeID = "2acdc4f4-3e74-45ac-b3cd-242160ebb17d";
		public const string BundleName = "editor";

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			AnchorPointAttachmentListComponent = GetComponent( typeof( AnchorPointAttachmentListComponent ) ) as AnchorPointAttachmentListComponent;
			if ( AnchorPointAttachmentListComponent == null )
			{
				AnchorPointAttachmentListComponent = AnchorPointAttachmentListComponent.Empty;
			}
		}
	}
}
