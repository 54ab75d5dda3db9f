// Stand-in for the Unity engine's UnityEngine.ScriptableObject (the engine can't be had here): a
// data asset that lives outside the scenes.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Call(instance, "Awake", null, false);
			Messages.Call(instance, "OnEnable", null, false);
			return instance;
		}
	}
}
