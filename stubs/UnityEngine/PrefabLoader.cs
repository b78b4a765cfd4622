// Stands in for Unity's engine: reads a plain prefab (a JSON tree of objects, components by type name and their serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>{"name":..,"active":true,"components":[{"type":"TypeName","enabled":true,"fields":{..}}],"children":[..]}; a field value is plain JSON,
	/// {"ref":"Child/Path"} (an object of the same prefab: the GameObject or its component of the field's type), {"resource":"Some/Path"},
	/// or for a UnityEvent (Button.onClick) {"calls":[{"ref":"Path","method":"OnPressX","argument":1}]} (a method of a component on that object).</summary>
	internal static class PrefabLoader
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>Builds the prefab as an inactive template (an asset: never awake, not in the scene).</summary>
		internal static GameObject Load(string json, string path)
		{
			using (JsonDocument document = JsonDocument.Parse(json, options))
			{
				List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = Build(document.RootElement, null, fields);
				foreach (KeyValuePair<Component, JsonElement> pair in fields)
				{
					SetMembers(pair.Key, pair.Value, root);
				}
				return root;
			}
		}

		/// <summary>Fills the fields of an object (a ScriptableObject asset) from a JSON object.</summary>
		internal static void Populate(object target, string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json, options))
			{
				SetMembers(target, document.RootElement, null);
			}
		}

		private static GameObject Build(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject") { isAsset = true };
			EngineLoop.gameObjects.Remove(go);
			go.activeSelfValue = !node.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
			if (parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			HashSet<Component> listed = new HashSet<Component>();
			foreach (JsonElement entry in node.TryGetProperty("components", out JsonElement components) ? components.EnumerateArray() : Enumerable.Empty<JsonElement>())
			{
				string typeName = entry.GetProperty("type").GetString();
				Type type = FindType(typeName);
				if (type == null)
				{
					Debug.LogError("Prefab: no component type " + typeName);
					continue;
				}
				Component c = go.components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.isDestroyed && !listed.Contains(x)) ?? go.AddComponent(type);
				listed.Add(c);
				if (entry.TryGetProperty("enabled", out JsonElement enabled) && c is Behaviour b)
				{
					b.enabled = enabled.GetBoolean();
				}
				if (entry.TryGetProperty("fields", out JsonElement values))
				{
					fields.Add(new KeyValuePair<Component, JsonElement>(c, values));
				}
			}
			foreach (JsonElement child in node.TryGetProperty("children", out JsonElement children) ? children.EnumerateArray() : Enumerable.Empty<JsonElement>())
			{
				Build(child, go.transform, fields);
			}
			return go;
		}

		private static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
					.Where(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)).OrderBy(t => t.FullName == name ? 0 : 1).FirstOrDefault();
				if (type != null)
				{
					types[name] = type;
				}
			}
			return type;
		}

		private static void SetMembers(object target, JsonElement values, GameObject root)
		{
			foreach (JsonProperty property in values.EnumerateObject())
			{
				FieldInfo field = null;
				PropertyInfo setter = null;
				for (Type t = target.GetType(); t != null && field == null && setter == null; t = t.BaseType)
				{
					field = t.GetField(property.Name, Members | BindingFlags.DeclaredOnly);
					setter = field == null ? t.GetProperty(property.Name, Members | BindingFlags.DeclaredOnly) : null;
					setter = setter != null && setter.CanWrite ? setter : null;
				}
				if (field == null && setter == null)
				{
					Debug.LogError("Prefab: " + target.GetType().Name + " has no field " + property.Name);
					continue;
				}
				try
				{
					object value = Convert(property.Value, field != null ? field.FieldType : setter.PropertyType, root);
					if (field != null)
					{
						field.SetValue(target, value);
					}
					else
					{
						setter.SetValue(target, value);
					}
				}
				catch (Exception e)
				{
					Debug.LogError("Prefab: " + target.GetType().Name + "." + property.Name + ": " + e.Message);
				}
			}
		}

		private static object Convert(JsonElement value, Type type, GameObject root)
		{
			Type elementType = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			switch (value.ValueKind)
			{
				case JsonValueKind.Null:
					return null;
				case JsonValueKind.Array when elementType != null:
					object[] items = value.EnumerateArray().Select(item => Convert(item, elementType, root)).ToArray();
					IList list = type.IsArray ? Array.CreateInstance(elementType, items.Length) : (IList)Activator.CreateInstance(type);
					for (int i = 0; i < items.Length; i++)
					{
						if (type.IsArray)
						{
							list[i] = items[i];
						}
						else
						{
							list.Add(items[i]);
						}
					}
					return list;
				case JsonValueKind.Object when value.TryGetProperty("ref", out JsonElement path):
					return Reference(root, path.GetString(), type);
				case JsonValueKind.Object when value.TryGetProperty("calls", out JsonElement calls) && PersistentCalls.IsEvent(type):
					object unityEvent = Activator.CreateInstance(type, true);
					foreach (JsonElement call in calls.EnumerateArray())
					{
						GameObject target = (GameObject)Reference(root, call.GetProperty("ref").GetString(), typeof(GameObject));
						object argument = call.TryGetProperty("argument", out JsonElement a) ? Convert(a, a.ValueKind == JsonValueKind.String ? typeof(string) : a.ValueKind == JsonValueKind.Number ? typeof(double) : typeof(bool), root) : null;
						if (target != null)
						{
							PersistentCalls.Add(unityEvent, target, call.GetProperty("method").GetString(), argument);
						}
					}
					return unityEvent;
				case JsonValueKind.Object when value.TryGetProperty("resource", out JsonElement resource):
					return Resources.Load(resource.GetString(), type);
				case JsonValueKind.Object:
					object instance = type.GetConstructor(Type.EmptyTypes) != null || type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
					SetMembers(instance, value, root);
					return instance;
				case JsonValueKind.String when type.IsEnum:
					return Enum.Parse(type, value.GetString());
				case JsonValueKind.String:
					return value.GetString();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return value.GetBoolean();
				default:
					Type numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
					object number = System.Convert.ChangeType(value.GetDouble(), numeric, CultureInfo.InvariantCulture);
					return type.IsEnum ? Enum.ToObject(type, number) : number;
			}
		}

		/// <summary>An object of the prefab by path from its root ("" is the root): the GameObject, or its component of the wanted type.</summary>
		private static object Reference(GameObject root, string path, Type type)
		{
			Transform found = root == null ? null : string.IsNullOrEmpty(path) || path == "." ? root.transform : root.transform.Find(path);
			if (found == null && root != null && path.StartsWith(root.name + "/"))
			{
				found = root.transform.Find(path.Substring(root.name.Length + 1));
			}
			if (found == null)
			{
				Debug.LogError("Prefab " + root?.name + ": no object at " + path);
				return null;
			}
			return type.IsAssignableFrom(typeof(GameObject)) ? found.gameObject : (object)found.GetComponent(type);
		}
	}
}
