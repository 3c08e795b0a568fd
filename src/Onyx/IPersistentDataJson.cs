using System.Text;
using Newtonsoft.Json;

namespace Onyx
{
	/// <summary>
	/// The text form of IPersistentData: SaveJson appends the object's members as JSON name/value
	/// pairs (without the enclosing braces) through the PersistentUtils.WriteJson* helpers.
	/// </summary>
	public interface IPersistentDataJson
	{
		void SaveJson(StringBuilder writer);

		void LoadJson(JsonTextReader jsonReader);
	}
}
