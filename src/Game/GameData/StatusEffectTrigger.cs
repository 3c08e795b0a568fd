using System;
using System.Linq;
using Onyx;
using Newtonsoft.Json;
using Game;

namespace Game.GameData
{
	/// <summary>
	/// Component for StatusEffect in StatusEffects.json
	/// </summary>
	public class StatusEffectTrigger : GameDataStructure
	{
		public StatusEffectTrigger() : base() { }

		/// <summary>
		/// Event that triggers the status effect
		/// </summary>
		public StatusEffectEventType TriggerOnEvent
		{
			get;
			private set;
		}

		public StatusEffectEventType TriggerOffEvent
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether the event needs to validate with the status effect's attack filter
		/// </summary>
		public bool ValidateWithAttackFilter
		{
			get;
			private set;
		}

		/// <summary>
		/// Trigger only if Param == ParamValue (e.g. allow a shield block only on blocking X X type of attacks)
		/// </summary>
		public float ParamValue
		{
			get;
			private set;
		}

		/// <summary>
		/// Uses this value instead of the attack outcome's value for modifying the damage or defense.
		/// </summary>
		public float ValueAdjustment
		{
			get;
			private set;
		}

		/// <summary>
		/// Adjusts the duration of the status effect upon trigger.
		/// </summary>
		public float DurationAdjustment
		{
			get;
			private set;
		}

		/// <summary>
		/// For status effects with a certain duration, resets the timer for the duration to 0 so triggering on death is
		/// reset.
		/// </summary>
		public bool ResetTriggerOnEffectTimeout
		{
			get;
			private set;
		}

		/// <summary>
		/// For effects that have a weighted timer, you can specify the number of times the effect can be triggered
		/// if you add a weighted timer, then there is no way to tell when a status effect is removed for this reason because
		/// the staus effect's OnEnd will not be called.
		/// </summary>
		public int MaxTriggerCount
		{
			get;
			private set;
		}

		/// <summary>
		/// In cases where the status effect's trigger has a max count but does not use a weighted timer, then MaxTriggerCount may
		/// be ignored. Then the MaxTriggerCount will be used.
		/// </summary>
		public bool IgnoreMaxTriggerCount
		{
			get;
			private set;
		}

		/// <summary>
		/// When the effect's trigger reaches its max count, specifies whether to remove the status effect from the target's effect list.
		/// </summary>
		public bool RemoveEffectAtMax
		{
			get;
			private set;
		}

		public float ChanceToTrigger
		{
			get;
			private set;
		}


		/// <summary>
		/// Same loop shape as the component parser: it stops at this structure's EndObject, and an
		/// unknown enum name or malformed bool throws.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;

					if (propertyName.Equals("TriggerOnEvent"))
					{
						TriggerOnEvent = (StatusEffectEventType) System.Enum.Parse(typeof (StatusEffectEventType),
							jsonReader.ReadAsString());
					}
					else if ( propertyName.Equals( "TriggerOffEvent" ) )
					{
						TriggerOffEvent = ( StatusEffectEventType )System.Enum.Parse( typeof( StatusEffectEventType ),
							jsonReader.ReadAsString() );
					}
					else if (propertyName.Equals("ValidateWithAttackFilter"))
					{
						ValidateWithAttackFilter = System.Boolean.Parse(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("ParamValue"))
					{
						ParamValue = (float) jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("ValueAdjustment"))
					{
						ValueAdjustment = (float) jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("DurationAdjustment"))
					{
						DurationAdjustment = (float) jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("ResetTriggerOnEffectTimeout"))
					{
						ResetTriggerOnEffectTimeout = System.Boolean.Parse(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MaxTriggerCount"))
					{
						// The cast from int? throws if the JSON value is null.
						MaxTriggerCount = (int) jsonReader.ReadAsInt32();
					}
					else if (propertyName.Equals("IgnoreMaxTriggerCount"))
					{
						IgnoreMaxTriggerCount = System.Boolean.Parse(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("RemoveEffectAtMax"))
					{
						RemoveEffectAtMax = System.Boolean.Parse(jsonReader.ReadAsString());
					}
					else if( propertyName.Equals( "ChanceToTrigger" ) )
					{
						// Stored exactly as read. This parser applies no clamping or range check.
						ChanceToTrigger = ( float )jsonReader.ReadAsDecimal();
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Only TriggerOnEvent decides emptiness, so a trigger with other fields set but no
		/// on-event still counts as empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// always have to check the trigger on event, otherwise we get timer triggers
				return TriggerOnEvent == StatusEffectEventType.None;
			}
		}

		/// <summary>
		/// Always returns an empty string, whatever effect is passed.
		/// </summary>
		public string GetString(string effect)
		{
			return string.Empty;
		}
	}
}
