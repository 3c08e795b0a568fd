/*
 * The base for data components read from JSON. Every hook does nothing here, and subclasses
 * override those they need, such as Parse or InitEmptyComponent.
 */
using Newtonsoft.Json;

namespace Onyx
{
	public abstract class GameDataComponent
	{
		protected GameDataComponent()
		{
		}

		public virtual void UpdateReferences( IGameDataProvider gameDataManager )
		{
		}
		
		public virtual void UpdateRequiredComponents( GameDataObject gameDataObject )
		{
		}
		
		protected virtual void InitEmptyComponent()
		{
		}
		
		public virtual void Parse( JsonTextReader jsonReader )
		{
		}
	}
}
