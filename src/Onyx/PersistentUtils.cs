using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The read/write helpers that every Save, Load and SaveJson goes through. The binary form is
	/// the BinaryWriter layout (a Guid as its 16 bytes, an enum as its int value, a Vector3 as
	/// three floats). The JSON helpers append text to a StringBuilder: each writes one
	/// "name":value pair or one bracket, and the caller writes the commas between them.
	/// </summary>
	public static class PersistentUtils
	{
		#region Binary
		public static void WriteInt(BinaryWriter writer, int value)
		{
			writer.Write(value);
		}

		public static int ReadInt(BinaryReader reader)
		{
			return reader.ReadInt32();
		}

		public static void WriteFloat(BinaryWriter writer, float value)
		{
			writer.Write(value);
		}

		public static float ReadFloat(BinaryReader reader)
		{
			return reader.ReadSingle();
		}

		public static void WriteBool(BinaryWriter writer, bool value)
		{
			writer.Write(value);
		}

		public static bool ReadBool(BinaryReader reader)
		{
			return reader.ReadBoolean();
		}

		/// <summary>
		/// A null string is written as an empty one.
		/// </summary>
		public static void WriteString(BinaryWriter writer, string value)
		{
			writer.Write(value ?? string.Empty);
		}

		public static string ReadString(BinaryReader reader)
		{
			return reader.ReadString();
		}

		public static void WriteGuid(BinaryWriter writer, Guid value)
		{
			writer.Write(value.ToByteArray());
		}

		public static Guid ReadGuid(BinaryReader reader)
		{
			return new Guid(reader.ReadBytes(16));
		}

		public static void WriteEnum(BinaryWriter writer, Enum value)
		{
			writer.Write(Convert.ToInt32(value));
		}

		/// <summary>
		/// Returns the boxed enum value of enumType, for the caller to unbox.
		/// </summary>
		public static object ReadEnum(BinaryReader reader, Type enumType)
		{
			return Enum.ToObject(enumType, reader.ReadInt32());
		}

		public static void WriteVector3(BinaryWriter writer, Vector3 value)
		{
			writer.Write(value.x);
			writer.Write(value.y);
			writer.Write(value.z);
		}

		public static Vector3 ReadVector3(BinaryReader reader)
		{
			float x = reader.ReadSingle();
			float y = reader.ReadSingle();
			float z = reader.ReadSingle();
			return new Vector3(x, y, z);
		}
		#endregion

		#region Json
		private static void WriteJsonName(StringBuilder writer, string name)
		{
			writer.Append(JsonConvert.ToString(name));
			writer.Append(':');
		}

		public static void WriteJsonComma(StringBuilder writer)
		{
			writer.Append(',');
		}

		public static void WriteJsonInt(StringBuilder writer, string name, int value)
		{
			WriteJsonName(writer, name);
			writer.Append(JsonConvert.ToString(value));
		}

		public static void WriteJsonFloat(StringBuilder writer, string name, float value)
		{
			WriteJsonName(writer, name);
			writer.Append(JsonConvert.ToString(value));
		}

		public static void WriteJsonBool(StringBuilder writer, string name, bool value)
		{
			WriteJsonName(writer, name);
			writer.Append(JsonConvert.ToString(value));
		}

		public static void WriteJsonString(StringBuilder writer, string name, string value)
		{
			WriteJsonName(writer, name);
			writer.Append(JsonConvert.ToString(value));
		}

		public static void WriteJsonGuid(StringBuilder writer, string name, Guid value)
		{
			WriteJsonName(writer, name);
			writer.Append(JsonConvert.ToString(value.ToString()));
		}

		/// <summary>
		/// The enum is written by name.
		/// </summary>
		public static void WriteJsonEnum(StringBuilder writer, string name, Enum value)
		{
			WriteJsonName(writer, name);
			writer.Append(JsonConvert.ToString(value.ToString()));
		}

		/// <summary>
		/// Writes one dictionary entry: the key's text as the name and the value as a string.
		/// </summary>
		public static void WriteJsonKeyValuePair(StringBuilder writer, object key, string value)
		{
			WriteJsonName(writer, key.ToString());
			writer.Append(JsonConvert.ToString(value));
		}

		public static void WriteJsonArrayBegin(StringBuilder writer, string name)
		{
			WriteJsonName(writer, name);
			writer.Append('[');
		}

		public static void WriteJsonArrayEnd(StringBuilder writer)
		{
			writer.Append(']');
		}

		/// <summary>
		/// Writes one array element, as a string.
		/// </summary>
		public static void WriteJsonArrayValue(StringBuilder writer, string value)
		{
			writer.Append(JsonConvert.ToString(value));
		}

		public static void WriteJsonObjectBegin(StringBuilder writer)
		{
			writer.Append('{');
		}

		public static void WriteJsonObjectEnd(StringBuilder writer)
		{
			writer.Append('}');
		}
		#endregion
	}
}
