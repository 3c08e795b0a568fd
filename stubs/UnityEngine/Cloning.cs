// Stand-in for the Unity engine: how Instantiate copies a component, as the engine's serializer does. Fields the engine
// serializes (public or [SerializeField], not [NonSerialized]) are copied by value, [Serializable] classes deeply,
// arrays and lists element by element; references to objects inside the copied hierarchy point to their copies.
// Other fields keep the values the new instance's initializers gave, and a copy that receives the serializer's callbacks
// is told when its fields are written. The engine's own components copy all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class EngineCloning
	{
		private const int MaxDepth = 10;
		private static readonly Assembly s_engineAssembly = typeof(Object).Assembly;

		public static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				bool engineType = type.Assembly == s_engineAssembly;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral)
					{
						continue;
					}
					if (engineType)
					{
						if (!field.IsInitOnly)
						{
							field.SetValue(copy, CopyEngineValue(field.GetValue(source), map));
						}
					}
					else if (IsSerialized(field))
					{
						field.SetValue(copy, CopyValue(field.GetValue(source), field.FieldType, map, 0, field.GetValue(copy)));
					}
				}
			}
			copy.ResetLifecycle();
		}

		private static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized)
			{
				return false;
			}
			if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
			{
				return false;
			}
			return !typeof(Delegate).IsAssignableFrom(field.FieldType);
		}

		// The engine's own components: every field, collections copied, references remapped.
		private static object CopyEngineValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array && array.Rank == 1)
			{
				Array result = (Array)array.Clone();
				for (int i = 0; i < result.Length; i++)
				{
					if (result.GetValue(i) is Object e && map.TryGetValue(e, out Object mapped))
					{
						result.SetValue(mapped, i);
					}
				}
				return result;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in list)
				{
					result.Add(e is Object eo && map.TryGetValue(eo, out Object mapped) ? mapped : e);
				}
				return result;
			}
			return value;
		}

		// fallback: what the fresh instance holds for a value the engine would not serialize.
		private static object CopyValue(object value, Type declaredType, Dictionary<Object, Object> map, int depth, object fallback)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return fallback;
			}
			if (value is Array array && array.Rank == 1)
			{
				Type elementType = type.GetElementType();
				Array result = Array.CreateInstance(elementType, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					result.SetValue(CopyValue(array.GetValue(i), elementType, map, depth + 1, null), i);
				}
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elementType = type.GetGenericArguments()[0];
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)value)
				{
					result.Add(CopyValue(e, elementType, map, depth + 1, null));
				}
				return result;
			}
			if (type.Assembly == s_engineAssembly || type.Namespace == "System" || (type.Namespace != null && type.Namespace.StartsWith("System.", StringComparison.Ordinal)))
			{
				// Engine structs (vectors, colours ...) are values; engine classes (curves, gradients) are shared as they are.
				return type.IsValueType || type.Assembly == s_engineAssembly ? value : fallback;
			}
			if (type.GetCustomAttribute<SerializableAttribute>() == null)
			{
				return fallback;
			}
			object copy = RuntimeHelpers.GetUninitializedObject(type);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				ctor.Invoke(copy, null);
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(field))
					{
						field.SetValue(copy, CopyValue(field.GetValue(value), field.FieldType, map, depth + 1, field.GetValue(copy)));
					}
				}
			}
			(copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return copy;
		}
	}

	// Told by the serializer when a copy's serialized fields have been written, so that it can rebuild what it does
	// not serialize from them.
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
