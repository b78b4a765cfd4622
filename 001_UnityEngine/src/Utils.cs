/*
 * Static helpers grouped by region: JSON conversion with Newtonsoft.Json, binary files under the
 * persistent data path or the Resources folder, searches of a transform's descendants, and helpers
 * for alpha, color and particle length. Binary loads go through ReadFile, which logs a broken file
 * and reports it, or a missing one, as false. Saves go through WriteFile, which builds the whole
 * content in memory before writing the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using UnityEngine.UI;

/// <summary> JSON, binary save files, hierarchy look-ups and small visual helpers. </summary>
public static class Utils
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(Utils));

	#region JSON

	/// <summary>
	/// Enums are written as their names. On deserialization, existing collections and objects are
	/// replaced rather than merged into, so the contents of field initializers do not linger.
	/// </summary>
	private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
	{
		Converters = { new StringEnumConverter() },
		ObjectCreationHandling = ObjectCreationHandling.Replace
	};

	public static T FromJson<T>(this string json)
	{
		return JsonConvert.DeserializeObject<T>(json, jsonSettings);
	}

	public static string ToJson<T>(this T obj)
	{
		return JsonConvert.SerializeObject(obj, jsonSettings);
	}

	/// <summary> Copies the instance fields that <typeparamref name="T"/> declares or inherits visibly (its base's private fields stay). </summary>
	public static void CopyFields<T>(T from, T to)
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			// Reference-type fields are assigned as references, so both objects then share the
			// same lists and objects.
			field.SetValue(to, field.GetValue(from));
		}
	}

	#endregion

	#region Binary files

	public static string GetApplicationPath()
	{
		return Application.persistentDataPath + "/";
	}

	public static T LoadBinary<T>(string path) where T : class, IBinarySerializable
	{
		T result = null;
		return ReadFile(path, reader =>
		{
			// The instance is created through reflection with nonPublic set to true, so T may have
			// only a private parameterless constructor. A read that throws makes the method return
			// null even though the instance was already created.
			result = (T)Activator.CreateInstance(typeof(T), true);
			result.Load(reader);
		}) ? result : null;
	}

	public static void SaveBinary<T>(string path, T obj) where T : IBinarySerializable
	{
		WriteFile(path, obj.Save);
	}

	public static T LoadBinaryAsJSON<T>(string path) where T : class
	{
		T result = null;
		// The file holds one length-prefixed string that carries the JSON.
		return ReadFile(path, reader => result = reader.ReadString().FromJson<T>()) ? result : null;
	}

	public static void SaveBinaryAsJSON<T>(string path, T obj)
	{
		WriteFile(path, writer => writer.Write(obj.ToJson()));
	}

	/// <summary> Reads Resources/&lt;path&gt;.bytes; when it is missing, writes it with <paramref name="onCreate"/> if given. </summary>
	public static void LoadBinaryFromResources(string path, Action<BinaryReader> onLoad, Action<BinaryWriter> onCreate)
	{
		string fullPath = GetResourcesPath(path);
		// A missing file is created with onCreate and then not read, so onLoad does not run on
		// that call.
		if (!File.Exists(fullPath))
		{
			if (onCreate != null)
			{
				WriteFile(fullPath, onCreate);
			}
			return;
		}
		ReadFile(fullPath, onLoad);
	}

	public static void SaveBinaryToResources(string path, Action<BinaryWriter> onSave)
	{
		WriteFile(GetResourcesPath(path), onSave);
	}

	private static string GetResourcesPath(string path)
	{
		return Application.dataPath + "/Resources/" + path + ".bytes";
	}

	private static bool ReadFile(string path, Action<BinaryReader> read)
	{
		if (!File.Exists(path))
		{
			return false;
		}
		try
		{
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
			{
				read(reader);
			}
			return true;
		}
		catch (Exception e)
		{
			// Exceptions thrown by the read callback are caught here too, so a failed load only
			// logs and returns false.
			logger.Error("ReadFile: " + path + " is broken: " + e.Message);
			return false;
		}
	}

	private static void WriteFile(string path, Action<BinaryWriter> write)
	{
		// Missing parent folders are created first. The bytes are collected in a memory stream and
		// written in one go, so a write callback that throws leaves any existing file unchanged.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				write(writer);
			}
			// ToArray still works after disposing the writer has closed the stream.
			File.WriteAllBytes(path, stream.ToArray());
		}
	}

	#endregion

	#region Hierarchy

	public static T FindChild<T>(Transform parent, string name) where T : Component
	{
		// Searches all descendants, not only direct children, and returns the first match in
		// depth-first order.
		List<T> found = FindChilds<T>(parent, childName => childName == name);
		return found.Count > 0 ? found[0] : null;
	}

	/// <summary> The components of type T on every descendant (depth first) whose name passes the filter. </summary>
	public static List<T> FindChilds<T>(Transform parent, Func<string, bool> filter) where T : Component
	{
		List<T> result = new List<T>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (filter(child.name))
			{
				T component = child.GetComponent<T>();
				if (component != null)
				{
					result.Add(component);
				}
			}
			// Recurses after checking the child itself, so a child comes before its own
			// descendants in the result.
			result.AddRange(FindChilds<T>(child, filter));
		}
		return result;
	}

	/// <summary> The object of the transform and of all its descendants. </summary>
	public static IEnumerable<GameObject> FindGameObjects(Transform root)
	{
		// The root comes first, then each subtree in child order.
		yield return root.gameObject;
		for (int i = 0; i < root.childCount; i++)
		{
			foreach (GameObject go in FindGameObjects(root.GetChild(i)))
			{
				yield return go;
			}
		}
	}

	public static void SetVisibility(List<GameObject> gameObjects, bool visible)
	{
		if (gameObjects == null)
		{
			return;
		}
		foreach (GameObject go in gameObjects)
		{
			if (go != null)
			{
				go.SetActive(visible);
			}
		}
	}

	#endregion

	#region Visuals

	public static Color ChangeAlpha(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	public static void ChangeAlpha(Image image, float alpha)
	{
		if (image != null)
		{
			image.color = ChangeAlpha(image.color, alpha);
		}
	}

	public static void ChangeAlpha(SpriteRenderer renderer, float alpha)
	{
		if (renderer != null)
		{
			renderer.color = ChangeAlpha(renderer.color, alpha);
		}
	}

	/// <summary> Sets the colour, keeping the alpha. </summary>
	public static void ChangeColor(Image image, Color color)
	{
		if (image != null)
		{
			image.color = ChangeAlpha(color, image.color.a);
		}
	}

	/// <summary> The longest start delay + duration + start lifetime among the particle systems of the object. </summary>
	public static float GetParticleSystemLength(GameObject go)
	{
		float length = 0f;
		foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>(true))
		{
			ParticleSystem.MainModule main = ps.main;
			// Takes each curve's constant maximum, so random ranges count at their upper end; for
			// example, a delay of 0.2, a duration of 1 and a lifetime of 0.5 give 1.7.
			length = Mathf.Max(length, main.startDelay.constantMax + main.duration + main.startLifetime.constantMax);
		}
		return length;
	}

	#endregion
}
