// Stands in for Unity's engine: Resources.Load over Application.dataPath/Resources (text assets, plain JSON prefabs, blank art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Reads assets from files under Application.dataPath/Resources, with prefabs as JSON text.
	/// Each result is cached by type and path until ClearCache.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>A prefab (GameObject or a component of its root), a TextAsset, a ScriptableObject from JSON, else a blank placeholder of art types; null when a prefab or a text is missing.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			Type type = systemTypeInstance;
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object) && File.Exists(file + ".prefab"))
			{
				GameObject prefab = (GameObject)Cached("prefab:" + path, () => File.Exists(file + ".prefab") ? PrefabLoader.Load(File.ReadAllText(file + ".prefab"), path) : null);
				return prefab == null || type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
			}
			string textFile = Array.Find(textExtensions, e => File.Exists(file + e));
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				return textFile == null ? null : Cached("text:" + path, () => new TextAsset(File.ReadAllBytes(file + textFile)) { name = Path.GetFileName(path) });
			}
			if (type.IsAbstract)
			{
				return null;
			}
			// Unity gives null when no asset is at the path, but here any other concrete type gets
			// a new blank instance. A ScriptableObject gets one even without a text file.
			return Cached(type.FullName + ":" + path, () =>
			{
				Object asset;
				if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					asset = ScriptableObject.CreateInstance(type);
					if (textFile != null)
					{
						PrefabLoader.Populate(asset, File.ReadAllText(file + textFile));
					}
				}
				else
				{
					asset = (Object)(type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type));
				}
				asset.name = Path.GetFileName(path);
				return asset;
			});
		}

		private static Object Cached(string key, Func<Object> load)
		{
			if (!cache.TryGetValue(key, out Object asset))
			{
				cache[key] = asset = load();
			}
			return asset;
		}

		internal static void ClearCache() { cache.Clear(); }
	}
}
