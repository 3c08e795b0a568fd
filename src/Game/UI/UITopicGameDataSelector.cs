/*
 * Selector component that holds a TopicGameData selection; all behavior comes from
 * UISelectAnObject.
 */
using Onyx;
using Game.GameData;

namespace Game.UI
{
	[ClassTooltip("Component that receives a DispositionGameData selection.")]
	public class UITopicGameDataSelector : UISelectAnObject<TopicGameData>
	{
	}
}
