// Stand-in for what Unity's serializer does to a script's fields: not the real engine. It gives a
// new component the defaults of its serialized fields and copies them into a clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The fields the engine keeps: a script's serialized ones, every field of an engine part.</summary>
		internal static IEnumerable<FieldInfo> FieldsOf(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var field in t.GetFields(Fields))
					if (t.Assembly == typeof(Object).Assembly || IsSerialized(field))
						yield return field;
		}

		static bool IsSerialized(FieldInfo field)
		{
			return !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
				&& CanSerialize(field.FieldType);
		}

		static bool CanSerialize(Type type)
		{
			if (type.IsArray)
				return CanSerialize(type.GetElementType());
			if (type.IsGenericType)
				return type.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(type.GetGenericArguments()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType
				|| typeof(Object).IsAssignableFrom(type) || (type.IsSerializable && !type.IsAbstract);
		}

		/// <summary>Null fields get what the serializer gives them: "", an empty list or array, a new instance.</summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (depth > 7)
				return;
			foreach (var field in FieldsOf(target.GetType()))
			{
				if (field.GetValue(target) != null || field.FieldType.IsValueType || typeof(Object).IsAssignableFrom(field.FieldType))
					continue;
				var type = field.FieldType;
				if (type == typeof(string))
					field.SetValue(target, "");
				else if (type.IsArray)
					field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(target, Activator.CreateInstance(type));
				else if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(type))
				{
					var value = Activator.CreateInstance(type);
					FillDefaults(value, depth + 1);
					field.SetValue(target, value);
				}
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var field in FieldsOf(from.GetType()))
				field.SetValue(to, Copy(field.GetValue(from), map));
		}

		/// <summary>A reference to an object inside the original points at its copy in the clone.</summary>
		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
				return value;
			var unityObject = value as Object;
			if (!ReferenceEquals(unityObject, null))
			{
				Object copy;
				return map.TryGetValue(unityObject, out copy) ? copy : value;
			}
			var array = value as Array;
			if (array != null)
			{
				var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					result.SetValue(Copy(array.GetValue(i), map), i);
				return result;
			}
			var type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value)
					list.Add(Copy(item, map));
				return list;
			}
			if (type.IsSerializable && !type.IsGenericType && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var result = Activator.CreateInstance(type);
				CopyFields(value, result, map);
				return result;
			}
			return value;
		}
	}
}
