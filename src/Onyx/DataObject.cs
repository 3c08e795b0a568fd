/*
 * Base for resource data whose identity is its Guid: equality, hashing and emptiness depend only
 * on ID. A static helper sorts any IDataObject into a DataObjectType by its runtime type.
 */
using System;
using OEIFormats;

namespace Onyx
{
/// <summary>
/// Base class for anything that derives from serializable resource data
/// </summary>
public abstract class DataObject : IDataObject, IEquatable<DataObject>
{
	public Guid ID { get; set; }
	public string DebugName { get; set; }
	
	// to be implemented by derived classes
	public abstract DataObjectType GetDataType();
	
	//-----------------------------------------
	protected DataObject()
	{
		
	}

	//-----------------------------------------
	/// <summary>
	/// Returns true if the ID is equal to an empty guid
	/// </summary>
	/// <returns></returns>
	public bool IsEmpty()
	{
		return ID == Guid.Empty;
	}

	public static bool IsNullOrEmpty(IDataObject obj)
	{
		return obj == null || obj.ID == Guid.Empty;
	}
	
	public static DataObjectType GetDataType(IDataObject dataObject)
	{
		// The checks run in order and the first match wins; a type that matches none maps to None.
		if (dataObject is GameDataObject)
			return DataObjectType.GameData;

		if (dataObject is AIDecisionTreeData)
			return DataObjectType.DecisionTree;

		if (dataObject is ChatterEventData)
			return DataObjectType.Chatter;

		if (dataObject is OEIFormats.FlowCharts.Quests.QuestData)
			return DataObjectType.Quest;

		if (dataObject is OEIFormats.FlowCharts.Conversations.ConversationData)
			return DataObjectType.Conversation;

		return DataObjectType.None;
	}

	#region // Equality Operators

	public override bool Equals(object obj)
	{
		return Equals(obj as DataObject);
	}

	public override int GetHashCode()
	{
		// ID is settable, and the hash is taken from it, so keep ID fixed while the object is a
		// key in a hashed collection.
		return ID.GetHashCode();
	}

	public bool Equals(DataObject other)
	{
		if (object.ReferenceEquals(other, null)) return false;
		// Any two DataObjects with the same ID are equal, even when they are different derived
		// types.
		return ID == other.ID;
	}

	public static bool operator == (DataObject a, DataObject b)
	{
		// Handling null first lets two nulls compare equal without calling Equals on a null
		// reference.
		if (object.ReferenceEquals(a, null))
			return object.ReferenceEquals(b, null);

		return a.Equals(b);
	}

	public static bool operator != (DataObject a, DataObject b)
	{
		if (object.ReferenceEquals(a, null))
			return !object.ReferenceEquals(b, null);

		return !a.Equals(b);
	}

	#endregion // Equality Operators
}
} // namespace Onyx
