/*
 * Abstract base for game data objects that build themselves from a forward-only Newtonsoft
 * JsonTextReader. Parse fills the debug name, the ID and a Components list, creating each
 * component from its "$type" name through a static type cache shared by every instance, and then
 * handing the reader to that component. UpdateReferences must run after Parse or
 * InitEmptyGameDataObject, because Components stays null until one of them sets it. The static
 * helpers read colors, vectors, references, primitive arrays, structure arrays and nested
 * conditional expressions and script calls. Each helper consumes tokens from the reader's current
 * position and leaves it after the value it read.
 */
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Onyx
{
    [Serializable]
    public abstract class GameDataObject : DataObject
    {
        /// <summary>
        /// Property names matched with ordinal string equality while parsing, so a name that
        /// differs only in case falls through to the unexpected-property path.
        /// </summary>
        protected const string DebugNameTag = "DebugName";
        protected const string IDTag = "ID";
        protected const string ComponentsTag = "Components";
        /// <summary>
        /// Names the property that carries a type name, which must be the first property of each
        /// component object and of each expression component.
        /// </summary>
        protected const string TypeTag = "$type";

        protected const string NotTag = "Not";
        protected const string OperatorTag = "Operator";
        /// <summary>
        /// Full type names compared against "$type" values in ParseExpressionComponent to pick
        /// which concrete expression class to build.
        /// </summary>
        protected const string ConditionalCallTag = "OEIFormats.FlowCharts.ConditionalCall, OEIFormats";
        protected const string ConditionalExpressionTag = "OEIFormats.FlowCharts.ConditionalExpression, OEIFormats";

        /// <summary>
        /// Stays null until Parse or InitEmptyGameDataObject assigns a list, so UpdateReferences
        /// and both GetComponent overloads throw if called before either one.
        /// </summary>
        public List<GameDataComponent> Components{
			get;
			private set;
		}

		/// <summary>
		/// Falls back to the base type's text only when no debug name was read.
		/// </summary>
		public override string ToString()
		{
			if (this.DebugName != null)
			{
				return this.DebugName;
			}
			return base.ToString();
		}

		/// <summary>
		/// Static form that can take null and then returns the literal "null"; unlike the instance
		/// method, it never wraps the name in link text.
		/// </summary>
		public static string GetDebugName(GameDataObject obj)
		{
			if (obj != null)
			{
				return obj.DebugName;
			}
			return "null";
		}

		/// <summary>
		/// While the game data HUD is visible, the name becomes link text carrying the ID string so
		/// it can be followed; otherwise the plain name is returned.
		/// </summary>
		public string GetDebugName()
		{
			if (GameDataHUD.IsVisible)
			{
				return Game.TextTagging.CreateLinkText(Game.TextTagging.LinkProtocol.DebugGameData, this.ID.ToString(), this.DebugName);
			}
			return this.DebugName;
		}

		public override DataObjectType GetDataType()
		{
			return DataObjectType.GameData;
		}

		/// <summary>
		/// Gives a placeholder object a usable state: the name "Empty", the all-zero Guid and an
		/// empty component list, and then runs the link hook so subclasses see a consistent empty
		/// object.
		/// </summary>
		protected void InitEmptyGameDataObject()
		{
			this.DebugName = "Empty";
			this.ID = Guid.Empty;
			this.Components = new List<GameDataComponent>();
			this.AssignComponentLinks();
		}

		/// <summary>
		/// Hook with no default behavior; subclasses can override it to set links to their
		/// components once the list exists.
		/// </summary>
		public virtual void AssignComponentLinks()
		{ }

		/// <summary>
		/// Expects the reader to have already consumed the object's StartObject, so the first Read
		/// yields a PropertyName or EndObject; a StartObject at that point throws. Reading stops at
		/// the object's EndObject.
		/// </summary>
		public void Parse(JsonTextReader jsonReader)
		{
			// A fresh list is made on each call, so parsing again replaces the components rather
			// than appending to them.
			this.Components = new List<GameDataComponent>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = (string)jsonReader.Value;
					if (propertyName.Equals(DebugNameTag))
					{
						// Reads the value token; a non-string value such as null is consumed and
						// ignored, which leaves DebugName as it was.
						jsonReader.Read();
						if (jsonReader.TokenType == JsonToken.String)
						{
							this.DebugName = (string)jsonReader.Value;
						}
					}
					else if (propertyName.Equals(IDTag))
					{
						jsonReader.Read();
						if (jsonReader.TokenType == JsonToken.String)
						{
							// new Guid throws FormatException on a malformed string, and that
							// aborts the whole parse.
							this.ID = new Guid((string)jsonReader.Value);
						}
					}
					else if (propertyName.Equals(ComponentsTag))
					{
						// Lets an EndArray seen by the inner loop end this loop as well, so
						// control returns to the property loop.
						bool breakWhile = false;

						while (!breakWhile && jsonReader.Read())
						{
							if (jsonReader.TokenType == JsonToken.StartArray)
							{
								while (jsonReader.Read())
								{
									// Each array element must be an object whose first property
									// names its type.
									if (jsonReader.TokenType == JsonToken.StartObject)
									{
										jsonReader.Read();
										if (jsonReader.TokenType == JsonToken.PropertyName)
										{
											string firstPropName = (string)jsonReader.Value;
											if (TypeTag.Equals(firstPropName))
											{
												jsonReader.Read();
												if (jsonReader.TokenType == JsonToken.String)
												{
													string name = (string)jsonReader.Value;
													// Resolved through the static cache; Type.GetType
													// returns null for an unknown name, and that is
													// turned into a load exception naming the object.
													Type type = GetComponentType(name);
													if (type == null)
													{
														throw new GameDataBundleLoadException("Component of unknown type '" + name + "', on object '" + this.DebugName + "'.");
													}
													// Activator needs a public parameterless
													// constructor; a type that is not a
													// GameDataComponent yields null through the "as"
													// cast and is reported below.
													GameDataComponent c = Activator.CreateInstance(type) as GameDataComponent;
													if (c == null)
													{
														throw new GameDataBundleLoadException("Failed to construct GameDataComponent of type '" + type.Name + "', on object '" + this.DebugName + "'.");
													}

													// Added before its own Parse runs, so if that Parse
													// throws, the list still holds the partly read
													// component.
													Components.Add(c);
													c.Parse(jsonReader);
												}
												else
												{
													throw new GameDataBundleLoadException("Expected '" + TypeTag + "' property, got '" + firstPropName + "' instead, on object '" + this.DebugName + "'.");
												}
											}
										}
									}
									else if (jsonReader.TokenType == JsonToken.EndObject)
									{
										break;
									}
									else if (jsonReader.TokenType == JsonToken.EndArray)
									{
										breakWhile = true;
										break;
									}
									else
									{
										// Any token other than an object boundary or the array's
										// end aborts the load.
										throw new GameDataBundleLoadException("Expected token of type StartObject, EndObject, or EndArray, but got '" + jsonReader.TokenType + "' instead, on object '" + this.DebugName + "'.");
									}
								}
							}
							else if (jsonReader.TokenType == JsonToken.EndArray)
							{
								break;
							}
							else
							{
								// The Components value must be an array; a scalar or object value
								// is rejected here.
								throw new GameDataBundleLoadException("Expected token of type StartArray or EndArray, but got '" + jsonReader.TokenType + "' instead, on object '" + this.DebugName + "'.");
							}
						}
					}
					else
					{
						// Unknown top-level properties are logged and their whole value skipped,
						// so an extra field does not stop the object from loading.
						Debug.LogError("Parse read unexpected property '" + propertyName + "'.");
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					break;
				}
				else
				{
					throw new GameDataBundleLoadException("Expected token of type PropertyName or EndObject, but got '" + jsonReader.TokenType + "' instead, on object '" + this.DebugName + "'.");
				}
			}
		}

		/// <summary>
		/// Process-wide cache from type name to resolved Type, shared by all subclasses; only
		/// successful lookups are stored.
		/// </summary>
		private static Dictionary<string, Type> s_typeLookup = new Dictionary<string, Type>();
		private static Type GetComponentType(string name)
		{
			Type type;
			// A name that failed to resolve is not cached, so each later request for it calls
			// Type.GetType again.
			if (!s_typeLookup.TryGetValue(name, out type))
			{
				type = Type.GetType(name);
				if (type != null)
				{
					s_typeLookup.Add(name, type);
				}
				return type;
			}
			return type;
		}

		/// <summary>
		/// For each component, in list order, references are resolved through the provider first,
		/// and then the component is given this object to find the components it requires.
		/// </summary>
		public void UpdateReferences(IGameDataProvider gameDataManager)
		{
			for (int i = 0; i < this.Components.Count; ++i)
			{
				this.Components[i].UpdateReferences(gameDataManager);
				this.Components[i].UpdateRequiredComponents(this);
			}
		}

		/// <summary>
		/// Matches the exact runtime type only, so a derived component is not returned for its base
		/// type; the first match in list order wins, and null means none.
		/// </summary>
		public GameDataComponent GetComponent(Type type)
		{
			for (int i = 0; i < this.Components.Count; i++)
			{
				if (this.Components[i].GetType() == type)
				{
					return this.Components[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the Type overload, the "as" cast also matches subclasses of T; the first such
		/// component in list order is returned, or null.
		/// </summary>
		public T GetComponent<T>() where T : GameDataComponent
        {
			for (int i = 0; i < this.Components.Count; i++)
			{
				T t = this.Components[i] as T;
				if (t != default(T))
				{
					return t;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Takes the other object's name and the same component instances, not copies; this
		/// object's ID is left unchanged.
		/// </summary>
		public void OverrideContents(GameDataObject gameDataObject)
		{
			this.DebugName = gameDataObject.DebugName;
			Components.Clear();
			Components.AddRange(gameDataObject.Components);
		}

		/// <summary>
		/// The reader must sit just before the value. If the next token is not StartObject, the
		/// freshly constructed color is returned without reading further.
		/// </summary>
		public static OEIFormats.OEIColor ParseColor(JsonTextReader jsonReader)
		{
			OEIFormats.OEIColor returnColor = new OEIFormats.OEIColor();

			jsonReader.Read();
			if (jsonReader.TokenType == JsonToken.StartObject)
			{
				while (jsonReader.Read())
				{
					if (jsonReader.TokenType == JsonToken.PropertyName)
					{
						string valueName = jsonReader.Value as string;
						if (valueName.Equals("R"))
						{
							// ReadAsDecimal returns null for a JSON null, and .Value then throws
							// InvalidOperationException. Each decimal channel is narrowed to
							// float, for example 0.5 becomes 0.5f.
							returnColor.R = (float)jsonReader.ReadAsDecimal().Value;
						}
						else if (valueName.Equals("G"))
						{
							returnColor.G = (float)jsonReader.ReadAsDecimal().Value;
						}
						else if (valueName.Equals("B"))
						{
							returnColor.B = (float)jsonReader.ReadAsDecimal().Value;
						}
						else if (valueName.Equals("A"))
						{
							returnColor.A = (float)jsonReader.ReadAsDecimal().Value;
						}
						else
						{
							// Channels other than R, G, B and A are logged and skipped; any
							// channel that is absent keeps its constructed value.
							Debug.LogError("ParseColor read unexpected property '" + valueName + "'.");
							JsonUtilities.DiscardNextBlock(jsonReader);
						}
					}
					else if (jsonReader.TokenType == JsonToken.EndObject)
					{
						break;
					}
				}
			}

			return returnColor;
		}

		/// <summary>
		/// Same pattern as ParseColor with lower-case "x" and "y"; a missing axis stays 0, because
		/// a new Vector2 is zero.
		/// </summary>
		public static Vector2 ParseVector2(JsonTextReader jsonReader)
		{
			Vector2 returnVector = new Vector2();

			jsonReader.Read();
			if (jsonReader.TokenType == JsonToken.StartObject)
			{
				while (jsonReader.Read())
				{
					if (jsonReader.TokenType == JsonToken.PropertyName)
					{
						string valueName = jsonReader.Value as string;
						if (valueName.Equals("x"))
						{
							decimal? value = jsonReader.ReadAsDecimal();
							returnVector.x = (float)value.Value;
						}
						else if (valueName.Equals("y"))
						{
							returnVector.y = (float)jsonReader.ReadAsDecimal().Value;
						}
						else
						{
							Debug.LogError("ParseVector2 read unexpected property '" + valueName + "'.");
							JsonUtilities.DiscardNextBlock(jsonReader);
						}
					}
					else if (jsonReader.TokenType == JsonToken.EndObject)
					{
						break;
					}
				}
			}

			return returnVector;
		}

		/// <summary>
		/// Reads "x", "y" and "z" in the same way; for example {"x":1,"y":2} yields (1, 2, 0).
		/// </summary>
		public static Vector3 ParseVector3(JsonTextReader jsonReader)
		{
			Vector3 returnVector = new Vector3();

			jsonReader.Read();
			if (jsonReader.TokenType == JsonToken.StartObject)
			{
				while (jsonReader.Read())
				{
					if (jsonReader.TokenType == JsonToken.PropertyName)
					{
						string valueName = jsonReader.Value as string;
						if (valueName.Equals("x"))
						{
							decimal? value = jsonReader.ReadAsDecimal();
							returnVector.x = (float)value.Value;
						}
						else if (valueName.Equals("y"))
						{
							decimal? value = jsonReader.ReadAsDecimal();
							returnVector.y = (float)value.Value;
						}
						else if (valueName.Equals("z"))
						{
							returnVector.z = (float)jsonReader.ReadAsDecimal().Value;
						}
						else
						{
							Debug.LogError("ParseVector3 read unexpected property '" + valueName + "'.");
							JsonUtilities.DiscardNextBlock(jsonReader);
						}
					}
					else if (jsonReader.TokenType == JsonToken.EndObject)
					{
						break;
					}
				}
			}

			return returnVector;
		}

		/// <summary>
		/// Expects an object of the form {"GuidString":"…"}; it returns Guid.Empty when the value
		/// is not an object or has no such property.
		/// </summary>
		public static System.Guid ParseReference(JsonTextReader jsonReader)
		{
			System.Guid returnID = System.Guid.Empty;

			jsonReader.Read();
			if (jsonReader.TokenType == JsonToken.StartObject)
			{
				while (jsonReader.Read())
				{
					if (jsonReader.TokenType == JsonToken.PropertyName)
					{
						string valueName = jsonReader.Value as string;
						if (valueName.Equals("GuidString"))
						{
							returnID = new Guid(jsonReader.ReadAsString());
						}
						else
						{
							Debug.LogError("ParseReference read unexpected property '" + valueName + "'.");
							JsonUtilities.DiscardNextBlock(jsonReader);
						}
					}
					else if (jsonReader.TokenType == JsonToken.EndObject)
					{
						break;
					}
				}
			}

			return returnID;
		}

		/// <summary>
		/// Skips tokens until the array opens, then adds every String token and ignores other token
		/// types; it returns at the closing EndArray. An EndArray met before any StartArray gives
		/// an empty list.
		/// </summary>
		public static List<System.Guid> ParseGuidArray(JsonTextReader jsonReader)
		{
			List<System.Guid> returnList = new List<Guid>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.String)
						{
							// Convert back to a Guid.
							returnList.Add(new Guid(jsonReader.Value as string));
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}

		/// <summary>
		/// Elements are stored as JSON strings; bare numeric tokens are not String tokens and are
		/// skipped. Parsing uses the invariant culture, so "-12" gives -12, and "3000000000" throws
		/// OverflowException.
		/// </summary>
		public static List<int> ParseIntArray(JsonTextReader jsonReader)
		{
			List<int> returnList = new List<int>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.String)
						{
							returnList.Add(Int32.Parse(jsonReader.Value as string, CultureInfo.InvariantCulture));
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}

		/// <summary>
		/// Same string-encoded layout as ParseIntArray; a negative value such as "-1" throws
		/// OverflowException for uint.
		/// </summary>
		public static List<uint> ParseUintArray(JsonTextReader jsonReader)
		{
			List<uint> returnList = new List<uint>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.String)
						{
							returnList.Add(UInt32.Parse(jsonReader.Value as string, CultureInfo.InvariantCulture));
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}

		/// <summary>
		/// The invariant culture fixes "." as the decimal separator whatever the machine locale, so
		/// "1.5" always parses as 1.5f.
		/// </summary>
		public static List<float> ParseFloatArray(JsonTextReader jsonReader)
		{
			List<float> returnList = new List<float>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.String)
						{
							returnList.Add(Single.Parse(jsonReader.Value as string, CultureInfo.InvariantCulture));
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}

		/// <summary>
		/// Boolean.Parse accepts "true" or "false" in any letter case, with surrounding white
		/// space, and throws FormatException on anything else, such as "1".
		/// </summary>
		public static List<bool> ParseBoolArray(JsonTextReader jsonReader)
		{
			List<bool> returnList = new List<bool>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.String)
						{
							returnList.Add(Boolean.Parse(jsonReader.Value as string));
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}

		public static List<string> ParseStringArray(JsonTextReader jsonReader)
		{
			List<string> returnList = new List<string>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.String)
						{
							returnList.Add(jsonReader.Value as string);
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}

		/// <summary>
		/// Reads an array of color objects with the same R, G, B and A channel handling as
		/// ParseColor, applied to each element.
		/// </summary>
		public static List<OEIFormats.OEIColor> ParseColorArray(JsonTextReader jsonReader)
		{
			List<OEIFormats.OEIColor> returnList = new List<OEIFormats.OEIColor>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.StartObject)
						{
							// Added to the list before its channels are read from the following
							// properties.
							OEIFormats.OEIColor addedColor = new OEIFormats.OEIColor();
							returnList.Add(addedColor);

							while (jsonReader.Read())
							{
								if (jsonReader.TokenType == JsonToken.PropertyName)
								{
									string valueName = jsonReader.Value as string;
									if (valueName.Equals("R"))
									{
										addedColor.R = (float)jsonReader.ReadAsDecimal().Value;
									}
									else if (valueName.Equals("G"))
									{
										addedColor.G = (float)jsonReader.ReadAsDecimal().Value;
									}
									else if (valueName.Equals("B"))
									{
										addedColor.B = (float)jsonReader.ReadAsDecimal().Value;
									}
									else if (valueName.Equals("A"))
									{
										addedColor.A = (float)jsonReader.ReadAsDecimal().Value;
									}
									else
									{
										// Unknown channel names are logged and their values
										// skipped, as in ParseColor.
										Debug.LogError("ParseColorArray read unexpected property '" + valueName + "'.");
										JsonUtilities.DiscardNextBlock(jsonReader);
									}
								}
								else if (jsonReader.TokenType == JsonToken.EndObject)
								{
									break;
								}
							}
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList;
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList;
		}
		/// <summary>
		/// Each element object is created with new T() and added, then parses itself starting just
		/// after its StartObject. This is the same reader position that GameDataObject.Parse
		/// expects.
		/// </summary>
		public static T[] ParseArray<T>(JsonTextReader jsonReader) where T : GameDataStructure, new()
		{
			List<T> returnList = new List<T>();

			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.StartArray)
				{
					while (jsonReader.Read())
					{
						if (jsonReader.TokenType == JsonToken.StartObject)
						{
							T addedArrayValue = new T();
							returnList.Add(addedArrayValue);
							addedArrayValue.Parse(jsonReader);
						}
						else if (jsonReader.TokenType == JsonToken.EndArray)
						{
							return returnList.ToArray();
						}
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndArray)
				{
					break;
				}
			}

			return returnList.ToArray();
		}

		/// <summary>
		/// Skips to the first StartObject and fills a new expression from its properties; an
		/// EndObject seen first returns an empty expression.
		/// </summary>
		public static ConditionalExpression ParseConditional(JsonTextReader jsonReader)
        {
			ConditionalExpression returnValue = new ConditionalExpression();
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.StartObject)
                {
					ParseExpression(jsonReader, returnValue);
					break;
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
                {
					break;
                }
			}
			return returnValue;
        }

		/// <summary>
		/// Reads an object holding "Conditional" and "Scripts", and returns as soon as that
		/// object's EndObject is reached.
		/// </summary>
		public static ConditionalScript ParseConditionalScript(JsonTextReader jsonReader)
        {
			ConditionalScript returnValue = new ConditionalScript();
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.StartObject)
                {
					while (jsonReader.Read())
                    {
						if (jsonReader.TokenType == JsonToken.PropertyName)
                        {
							string name = jsonReader.Value as string;
							if (name.Equals("Conditional"))
                            {
								returnValue.Conditional = ParseConditional(jsonReader);
                            }
							else if (name.Equals("Scripts"))
                            {
								returnValue.Scripts = ParseScript(jsonReader);
                            }
							else
							{
								Debug.LogError("ParseConditionalScript read unexpected property '" + name + "'.");
								JsonUtilities.DiscardNextBlock(jsonReader);
							}
                        }
						else if (jsonReader.TokenType == JsonToken.EndObject)
                        {
							return returnValue;
                        }
                    }
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
                {
					break;
                }
			}
			return returnValue;
		}

		/// <summary>
		/// Skips to the array, turns each element object into a ScriptCall, and stops after the
		/// array closes; an EndObject before any array gives an empty list.
		/// </summary>
		public static List<ScriptCall> ParseScript(JsonTextReader jsonReader)
        {
			List<ScriptCall> returnValue = new List<ScriptCall>();
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.StartArray)
                {
					while (jsonReader.Read())
                    {
						if (jsonReader.TokenType == JsonToken.StartObject)
                        {
							ScriptCall scriptCall = new ScriptCall();
							returnValue.Add(scriptCall);
							ParseScriptCall(jsonReader, scriptCall);
                        }
						else if (jsonReader.TokenType == JsonToken.EndArray)
                        {
							break;
                        }
                    }
					// Leaves after the first array, so nothing after it is consumed by this call.
					break;
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
                {
					break;
                }
			}
			return returnValue;
		}

		/// <summary>
		/// Called just after an element's StartObject. The first property must be "$type", whose
		/// value selects either a nested expression or a call. Any other type name, or a different
		/// first property, yields null.
		/// </summary>
		private static ExpressionComponent ParseExpressionComponent(JsonTextReader jsonReader)
        {
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.PropertyName)
                {
					if (TypeTag.Equals(jsonReader.Value as string))
                    {
						jsonReader.Read();
						if (jsonReader.TokenType == JsonToken.String)
                        {
							string name = jsonReader.Value as string;
							if (name.Equals(ConditionalExpressionTag))
                            {
								ConditionalExpression returnValue = new ConditionalExpression();
								// Recursing through ParseExpression lets expressions nest to any
								// depth.
								ParseExpression(jsonReader, returnValue);
								return returnValue;
							}
							else if (name.Equals(ConditionalCallTag))
                            {
								ConditionalCall returnValue = new ConditionalCall();
								ParseConditionalCall(jsonReader, returnValue);
								return returnValue;
							}
							else
                            {
								return null;
                            }
						}
					}
					break;
				}
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
					break;
                }
			}
			return null;
        }

		/// <summary>
		/// Fills an existing expression from property tokens until its EndObject. Tokens that are
		/// neither properties nor EndObject are skipped, which is why callers may pass the reader
		/// just before or just after the StartObject.
		/// </summary>
		private static void ParseExpression(JsonTextReader jsonReader, ConditionalExpression expression)
        {
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.PropertyName)
                {
					string name = jsonReader.Value as string;
					if (name.Equals(OperatorTag))
                    {
						// The operator is stored as an integer and cast straight to the enum, so
						// an integer outside the enum's defined values is kept as it is.
						expression.Operator = (OEIFormats.FlowCharts.LogicalOperator)jsonReader.ReadAsInt32().Value;
					}
					else if (name.Equals(ComponentsTag))
					{
						while (jsonReader.Read())
						{
							if (jsonReader.TokenType == JsonToken.StartArray)
							{
								while (jsonReader.Read())
								{
									if (jsonReader.TokenType == JsonToken.StartObject)
									{
										// The result is added as returned, so an unrecognised
										// component becomes a null entry in the list.
										expression.Components.Add(ParseExpressionComponent(jsonReader));
									}
									else if (jsonReader.TokenType == JsonToken.EndArray)
									{
										break;
									}
								}
								break;
							}
							else if (jsonReader.TokenType == JsonToken.EndArray)
							{
								break;
							}
						}
					}
					else
					{
						Debug.LogError("ParseExpression read unexpected property '" + name + "'.");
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
		/// Fills a call from "Not", "Operator" and "Data" until its EndObject.
		/// </summary>
		private static void ParseConditionalCall(JsonTextReader jsonReader, ConditionalCall call)
        {
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.PropertyName)
                {
					string name = jsonReader.Value as string;
					if (name.Equals(NotTag))
                    {
						// "Not" is read as a string and parsed with Boolean.Parse, so the value
						// "true" gives true.
						call.Not = Boolean.Parse(jsonReader.ReadAsString());
					}
					else if (name.Equals(OperatorTag))
                    {
						call.Operator = (OEIFormats.FlowCharts.LogicalOperator)jsonReader.ReadAsInt32().Value;
					}
					else if (name.Equals("Data"))
                    {
						jsonReader.Read();
						if (jsonReader.TokenType == JsonToken.StartObject)
                        {
							// Fills the Data object the call already holds rather than assigning a
							// new one.
							ParseScriptCallData(jsonReader, call.Data);
                        }
                    }
					else
					{
						Debug.LogError("ParseConditionalCall read unexpected property '" + name + "'.");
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
		/// Reads "Data" and "Conditional". For "Conditional" the reader sits before the
		/// StartObject, which ParseExpression's loop passes over before reading properties into the
		/// call's existing expression.
		/// </summary>
		private static void ParseScriptCall(JsonTextReader jsonReader, ScriptCall call)
        {
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.PropertyName)
                {
					string name = jsonReader.Value as string;
					if (name.Equals("Data"))
                    {
						jsonReader.Read();
						if (jsonReader.TokenType == JsonToken.StartObject)
                        {
							ParseScriptCallData(jsonReader, call.Data);
						}
                    }
					else if (name.Equals("Conditional"))
                    {
						ParseExpression(jsonReader, call.Conditional);
					}
					else
					{
						Debug.LogError("ParseScriptCall read unexpected property '" + name + "'.");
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
		/// Fills existing script data: "FullName" from a string and "Parameters" from an array of
		/// strings, appended in order and ignoring non-string elements.
		/// </summary>
		private static void ParseScriptCallData(JsonTextReader jsonReader, ScriptCallData scriptCallData)
        {
			while (jsonReader.Read())
            {
				if (jsonReader.TokenType == JsonToken.PropertyName)
                {
					string name = jsonReader.Value as string;
					if (name.Equals("FullName"))
                    {
						scriptCallData.FullName = jsonReader.ReadAsString();
					}
					else if (name.Equals("Parameters"))
					{
						jsonReader.Read();
						if (jsonReader.TokenType == JsonToken.StartArray)
						{
							while (jsonReader.Read())
							{
								if (jsonReader.TokenType == JsonToken.String)
								{
									scriptCallData.Parameters.Add(jsonReader.Value as string);
								}
								else if (jsonReader.TokenType == JsonToken.EndArray)
								{
									break;
								}
							}
						}
					}
					else if (name.Equals("UnrealCall") ||
						name.Equals("FunctionHash") ||
						name.Equals("ParameterHash"))
                    {
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
					else
					{
						Debug.LogError("ParseScriptCallData read unexpected property '" + name + "'.");
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
                }
				else if (jsonReader.TokenType == JsonToken.EndObject)
                {
					break;
                }
            }
        }
	}
}
