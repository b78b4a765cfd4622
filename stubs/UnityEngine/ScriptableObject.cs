// Stands in for Unity's engine: ScriptableObject, a data object that is no part of a scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = "";
			EngineLoop.scriptableObjects.Add(instance);
			return instance;
		}
	}
}
