using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;

/// <summary>
/// JSON to and from the game's types, on LitJson. LitJson reads the text; the result is first made
/// a plain tree (objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole
/// numbers as int, or long when they do not fit an int, other numbers as double, then bool, string
/// and null), then the tree is mapped onto the asked type:
/// - classes and structs by public field or settable public property name (unknown names are
///   skipped, missing ones keep their default);
/// - arrays, lists and dictionaries, with keys turned into the key type (string, number or enum);
/// - numbers into any numeric type, enums from numbers or names, and types with an implicit
///   conversion from a plain value (the Obscured types);
/// - object and the plain tree types take the tree as it is, so (int)data["uNo"] works on a
///   Dictionary&lt;string, object&gt;.
/// </summary>
public static class JsonHelper
{
	#region Deserialize
	/// <summary>
	/// Reads json as a T. Empty or unreadable text gives default(T) (the reason is logged).
	/// </summary>
	public static T Deserialize<T>(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return default(T);
		}

		object tree;
		try
		{
			tree = ToTree(JsonMapper.ToObject(json));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(string.Format("JsonHelper.Deserialize<{0}>: {1}", typeof(T).Name, e.Message));
			return default(T);
		}

		return ToObject<T>(tree);
	}

	/// <summary>
	/// Maps a plain tree (as Deserialize&lt;object&gt; or a Dictionary&lt;string, object&gt; value
	/// gives) onto a T. A value that already is a T is returned as it is.
	/// </summary>
	public static T ToObject<T>(object tree)
	{
		object value = Map(tree, typeof(T));
		return (value == null) ? default(T) : (T)value;
	}
	#endregion

	#region Serialize
	/// <summary>
	/// Writes obj as JSON text through LitJson: public fields and readable properties by name.
	/// </summary>
	public static string Serialize(object obj)
	{
		return JsonMapper.ToJson(obj);
	}
	#endregion

	#region Tree
	/// <summary>
	/// LitJson's JsonData as plain .NET values.
	/// </summary>
	private static object ToTree(JsonData data)
	{
		if (data == null)
		{
			return null;
		}

		switch (data.GetJsonType())
		{
			case JsonType.Object:
				Dictionary<string, object> dtValue = new Dictionary<string, object>();
				foreach (string key in data.Keys)
				{
					dtValue[key] = ToTree(data[key]);
				}
				return dtValue;
			case JsonType.Array:
				List<object> ltValue = new List<object>(data.Count);
				for (int i = 0; i < data.Count; i++)
				{
					ltValue.Add(ToTree(data[i]));
				}
				return ltValue;
			case JsonType.Int:
				return (int)data;
			case JsonType.Long:
				return (long)data;
			case JsonType.Double:
				return (double)data;
			case JsonType.Boolean:
				return (bool)data;
			case JsonType.String:
				return (string)data;
			default:
				return null;
		}
	}
	#endregion

	#region Map
	/// <summary>
	/// The tree value as the given type.
	/// </summary>
	private static object Map(object value, Type type)
	{
		if (value == null)
		{
			return null;
		}

		if (type.IsInstanceOfType(value))
		{
			return value;
		}

		Type nullableType = Nullable.GetUnderlyingType(type);
		if (nullableType != null)
		{
			return Map(value, nullableType);
		}

		if (type.IsEnum)
		{
			if (value is string)
			{
				return Enum.Parse(type, (string)value, true);
			}
			return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
		}

		if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
		{
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		MethodInfo implicitFrom = FindImplicitFrom(type, value);
		if (implicitFrom != null)
		{
			Type fromType = implicitFrom.GetParameters()[0].ParameterType;
			return implicitFrom.Invoke(null, new object[] { Map(value, fromType) });
		}

		IList ltValue = value as IList;
		if (ltValue != null)
		{
			return MapList(ltValue, type);
		}

		IDictionary<string, object> dtValue = value as IDictionary<string, object>;
		if (dtValue != null)
		{
			return MapObject(dtValue, type);
		}

		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A JSON array as an array or a list of the element type.
	/// </summary>
	private static object MapList(IList ltValue, Type type)
	{
		if (type.IsArray)
		{
			Type elementType = type.GetElementType();
			Array array = Array.CreateInstance(elementType, ltValue.Count);
			for (int i = 0; i < ltValue.Count; i++)
			{
				array.SetValue(Map(ltValue[i], elementType), i);
			}
			return array;
		}

		Type listType = type.IsInterface ? typeof(List<>).MakeGenericType(ElementType(type)) : type;
		IList list = (IList)Activator.CreateInstance(listType);
		Type itemType = ElementType(listType);
		for (int i = 0; i < ltValue.Count; i++)
		{
			list.Add(Map(ltValue[i], itemType));
		}
		return list;
	}

	/// <summary>
	/// A JSON object as a dictionary (keys turned into the key type) or as an object filled by
	/// member name.
	/// </summary>
	private static object MapObject(IDictionary<string, object> dtValue, Type type)
	{
		Type dictionaryType = GenericInterface(type, typeof(IDictionary<,>));
		if (dictionaryType != null)
		{
			Type[] arguments = dictionaryType.GetGenericArguments();
			Type instanceType = type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(arguments) : type;
			IDictionary dictionary = (IDictionary)Activator.CreateInstance(instanceType);
			foreach (KeyValuePair<string, object> item in dtValue)
			{
				dictionary[Map(item.Key, arguments[0])] = Map(item.Value, arguments[1]);
			}
			return dictionary;
		}

		object instance = Activator.CreateInstance(type, true);
		foreach (KeyValuePair<string, object> item in dtValue)
		{
			FieldInfo field = type.GetField(item.Key, BindingFlags.Public | BindingFlags.Instance);
			if (field != null && !field.IsInitOnly)
			{
				field.SetValue(instance, Map(item.Value, field.FieldType));
				continue;
			}

			PropertyInfo property = type.GetProperty(item.Key, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.GetIndexParameters().Length == 0 && property.GetSetMethod() != null)
			{
				property.SetValue(instance, Map(item.Value, property.PropertyType), null);
			}
		}
		return instance;
	}
	#endregion

	#region Type
	/// <summary>
	/// The element type of an array or of a generic list type.
	/// </summary>
	private static Type ElementType(Type type)
	{
		if (type.IsArray)
		{
			return type.GetElementType();
		}
		Type enumerableType = GenericInterface(type, typeof(IEnumerable<>));
		return (enumerableType != null) ? enumerableType.GetGenericArguments()[0] : typeof(object);
	}

	/// <summary>
	/// The constructed form of the open generic interface that type is or implements, or null.
	/// </summary>
	private static Type GenericInterface(Type type, Type openInterface)
	{
		if (type.IsGenericType && type.GetGenericTypeDefinition() == openInterface)
		{
			return type;
		}
		foreach (Type item in type.GetInterfaces())
		{
			if (item.IsGenericType && item.GetGenericTypeDefinition() == openInterface)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// An implicit conversion into type from a plain value type, preferring the value's own type
	/// (e.g. ObscuredInt from int, ObscuredFloat from float for a double value).
	/// </summary>
	private static MethodInfo FindImplicitFrom(Type type, object value)
	{
		if (value is IList || value is IDictionary<string, object>)
		{
			return null;
		}

		MethodInfo found = null;
		foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
		{
			if (method.Name != "op_Implicit" || method.ReturnType != type)
			{
				continue;
			}

			Type fromType = method.GetParameters()[0].ParameterType;
			if (fromType == value.GetType())
			{
				return method;
			}
			if (found == null && (fromType.IsPrimitive || fromType == typeof(string)))
			{
				found = method;
			}
		}
		return found;
	}
	#endregion
}
