/*
 * A world map location the party reaches within InteractionRadius. Arrive marks it identified and
 * refreshes the label. The flag is saved in both binary and JSON form. Start and PostLoad refresh
 * the label again so it matches the state.
 */
using System;
using System.IO;
using System.Text;
using Game.GameData;
using Game.UI;
using Newtonsoft.Json;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A location icon on the world map that the party travels to. It stays unidentified (no name
	/// shown) until the party first arrives; that is saved with the game. Subclasses act on arrival.
	/// </summary>
	public class WorldMapPersistentUsable : Usable, IAbilityTooltipContent
	{
		/// <summary>
		/// The new modifier hides Usable's constants so this type reports its own version and ID;
		/// the base version is stored separately in Save.
		/// </summary>
		public new const int SaveVersion = 1;
		public new static readonly Guid TypeID = new Guid("c41e6a2d-9f38-4b7a-8e15-0d2b7f9c3a64");

		public DatabaseString DisplayName = new DatabaseString(StringTableType.Maps);
		public DatabaseString TooltipDescription = new DatabaseString(StringTableType.Maps);

		/// <summary>
		/// Serves as both UsableRadius and ArrivalRadius.
		/// </summary>
		public float InteractionRadius = 2f;

		[SerializeField]
		protected TextMeshPro m_label;

		[SerializeField]
		protected GameObject m_scroll;

		public bool IsIdentifiedOnMap { get; protected set; }

		public override float UsableRadius
		{
			get { return InteractionRadius; }
		}

		public override float ArrivalRadius
		{
			get { return InteractionRadius; }
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			UpdateVisibility();
		}

		/// <summary>
		/// The party reached the location: it is identified from now on. False when it cannot be used.
		/// </summary>
		public virtual bool Arrive(WorldMapInteractionPoint interactionPoint)
		{
			if (!IsUsable)
			{
				// An unusable location stays unidentified and its label is left as it was.
				return false;
			}
			IsIdentifiedOnMap = true;
			UpdateVisibility();
			return true;
		}

		protected virtual void UpdateVisibility()
		{
			if (m_label != null)
			{
				// While unidentified, the label text is emptied rather than the label hidden;
				// GetName is virtual, so subclasses decide the shown name.
				m_label.text = IsIdentifiedOnMap ? GetName(Gender.Neuter) : string.Empty;
			}
		}

		public override void Save(BinaryWriter writer)
		{
			// Usable.SaveVersion goes ahead of the base data so Load can give the base its own
			// version, separate from this type's version.
			PersistentUtils.WriteInt(writer, Usable.SaveVersion);
			base.Save(writer);
			PersistentUtils.WriteBool(writer, IsIdentifiedOnMap);
		}

		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsIdentifiedOnMap", IsIdentifiedOnMap);
		}

		public override void Load(BinaryReader reader, int version)
		{
			int usableVersion = PersistentUtils.ReadInt(reader);
			// usableVersion, not version, goes to base.Load, because the base data was written at
			// Usable's version.
			base.Load(reader, usableVersion);
			IsIdentifiedOnMap = PersistentUtils.ReadBool(reader);
		}

		public override void LoadJson(JsonTextReader jsonReader)
		{
			// Only OnUsedCount and IsIdentifiedOnMap are read; the loop ends at the EndObject at
			// or above the starting depth.
			int depth = jsonReader.Depth;
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName == "OnUsedCount")
					{
						OnUsedCount = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName == "IsIdentifiedOnMap")
					{
						IsIdentifiedOnMap = jsonReader.ReadAsBoolean().Value;
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject && jsonReader.Depth <= depth)
				{
					break;
				}
			}
		}

		public override void PostLoad()
		{
			base.PostLoad();
			// Loading may have changed the identified flag, so the label is rebuilt.
			UpdateVisibility();
		}

		public virtual string GetName(Gender gender)
		{
			return DisplayName.GetText(gender);
		}

		public virtual string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return TooltipDescription.GetText();
		}

		public virtual SpriteKey GetSpriteIcon()
		{
			// default(SpriteKey) is returned.
			return default(SpriteKey);
		}
	}
}
