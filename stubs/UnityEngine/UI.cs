// Stand-in for the Unity engine: the base types of the engine's UI (UnityEngine.EventSystems, UnityEngine.UI) that UI code derives from.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Selectable : UnityEngine.EventSystems.UIBehaviour
	{
	}
}
