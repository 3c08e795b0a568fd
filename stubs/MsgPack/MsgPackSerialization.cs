// Stand-in for the MsgPack-CLI serializer: src/ names only its namespace MsgPack.Serialization (in
// `using` lines) and uses none of its types, so this file only holds that namespace.

namespace MsgPack.Serialization
{
	internal static class NamespaceHolder
	{
	}
}
